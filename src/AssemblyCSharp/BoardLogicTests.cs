/*
 * NUnit tests that pin down the rules of a capture game on a board three squares wide (x 0 to 2)
 * and four deep (y 0 to 3), plus two methods that run a GameAI search. Each test builds a fresh
 * BoardLogic and places MarkerLogic instances with addMarker. It then drives the board through
 * moveFromTo, moveTo or makeMarkerActive and checks markerXY, inactiveList, marker counts or
 * isGameFinished. The board keeps the very marker objects the test created, so a promotion or
 * capture made by the board shows through the test's own references. The cases cover each marker's
 * movement, captures into the shared hand list, dropping markers back, promotion, how a game ends,
 * refusal of a repeated position, and cloning.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;

namespace AssemblyCSharp
{
	/// <summary>
	/// Player 1 moves toward larger y and player 2 toward smaller y, as the movement asserts below
	/// show; every position is written (x, y).
	/// </summary>
	[TestFixture]
	public class BoardLogicTests
	{
		/// <summary>
		/// NUnit creates the fixture through this parameterless constructor; all setup happens
		/// inside each test, so no state carries over between tests.
		/// </summary>
		public BoardLogicTests ()
		{
		}
        //positionのtest
        [Test]
        public void position_equals()
        {
            MarkerPosition P1 = new MarkerPosition(1, 2); //new operator (initialize memory)
            MarkerPosition P2 = new MarkerPosition(1, 2);
            MarkerPosition P3 = new MarkerPosition(2, 1);
            // Equality is by value and coordinate order matters: two separate objects at (1,2) are
            // equal, while (1,2) and (2,1) are not.
            Assert.AreEqual(P1,P2);
            Assert.AreNotEqual(P1,P3);
        }
        //markerのtest
        [Test]
        public void marker_constructor()
        {
            // The constructor arguments are owner flag, type and starting square, read back
            // unchanged through the public fields.
            MarkerLogic marker =new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(0, 0));
            Assert.AreEqual(marker.isPlayer1, true);
            Assert.AreEqual(marker.markerType, Marker.Type.Lion);
            Assert.AreEqual(marker.position.x, 0);
            Assert.AreEqual(marker.position.y, 0);

            MarkerLogic OBJ2 = null;
            Assert.AreEqual(OBJ2, null);

        }
        [Test]
        public void marker_getMovablePositions()
        {
            HashSet<MarkerPosition> moves ;
            // Passing null instead of a board gives the raw movement pattern, limited only by the
            // board edges, with no blocking or captures; a lion in corner (2,0) keeps 3 of its 8
            // neighbours.
            moves = new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(2, 0)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(1,0),new MarkerPosition(1,1),new 
MarkerPosition(2,1)}));
            // (2,3) is the far corner, so these three results show that y runs up to 3 and no
            // further.
            moves = new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(2, 3)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(1,3),new MarkerPosition(1,2),new 
MarkerPosition(2,2)}));    
            moves = new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(0,0)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(0,1),new MarkerPosition(1,1),new 
MarkerPosition(1,0)}));     
            
            // From the same corner the elephant reaches only the diagonal square and the giraffe
            // only the two orthogonal squares.
            moves = new MarkerLogic(true,Marker.Type.Elephant,new MarkerPosition(0,0)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(1,1)}));     
            moves = new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(0,0)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(0,1),new 
MarkerPosition(1,0)}));  
            // A player 1 chick steps one square toward larger y only.
            moves = new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(0,0)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(0,1)}));
            // A player 1 chicken at (0,0) keeps forward, forward diagonal and sideways; its
            // backward squares would have y = -1 and are off the board.
            moves = new MarkerLogic(true,Marker.Type.Chicken,new MarkerPosition(0,0)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(0,1),new MarkerPosition(1,1),new 
MarkerPosition(1,0)})); 
            // For player 2, forward means smaller y, so the chick at (1,1) reaches (1,0).
            moves = new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,1)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(1,0)}));   
            // A player 2 chicken at (1,1) gets six squares: three forward at y 0, two sideways,
            // and only straight back (1,2); the back diagonals (0,2) and (2,2) are excluded.
            moves = new MarkerLogic(false,Marker.Type.Chicken,new MarkerPosition(1,1)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(0,0),new MarkerPosition(1,0),new 
MarkerPosition(2,0),new MarkerPosition(0,1),
                                                                         new 
MarkerPosition(2,1),new MarkerPosition(1,2)}));
            // The monkey takes one step sideways but slides any distance along its column: from
            // (1,1) it reaches (1,0), (1,2) and (1,3), and never a diagonal.
            moves = new MarkerLogic(false,Marker.Type.Monkey,new MarkerPosition(1,1)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(0,1),new MarkerPosition(2,1),new 
MarkerPosition(1,0),new MarkerPosition(1,2),new 
MarkerPosition(1,3)}));
            // From (1,2) the whole column (1,0), (1,1), (1,3) is open, because the null board has
            // nothing to block it.
            moves = new MarkerLogic(false,Marker.Type.Monkey,new MarkerPosition(1,2)).getMovablePositions(null);
            Assert.IsTrue(moves.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(0,2),new MarkerPosition(2,2),new 
MarkerPosition(1,0),new MarkerPosition(1,1),new 
MarkerPosition(1,3)}));


        }
        [Test]
        public void marker_encoding()
        {
            MarkerLogic marker1 =new MarkerLogic(false,Marker.Type.Lion,new MarkerPosition(2, 1));
            MarkerLogic marker2 =new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(2, 1));
            // Same type and square but different owners must give different encodings.
            Assert.AreEqual( ((marker1.getEncodingData(true) == marker2.getEncodingData(true))), false );
            marker1.isPlayer1 = true;
            // Once the owners match, identical type, owner and square give equal encodings.
            Assert.AreEqual( ((marker1.getEncodingData(true) == marker2.getEncodingData(true))), true );
            // The position is changed in place, leaving marker1 as player 1 at (1,1) and marker2
            // as player 2 at (2,1), so both square and owner now differ.
            marker1.position.x = 1;
            marker2.isPlayer1 = false;
            Assert.AreEqual( ((marker1.getEncodingData(true) == marker2.getEncodingData(true))), false );

        }
        [Test]
        public void board_constructor()
        {
            BoardLogic board = new BoardLogic();
            // A new board starts with an empty hand list and every square null.
            Assert.AreEqual(board.inactiveList.Count, 0);
            Assert.AreEqual(board.markerXY[0, 0], null);
            MarkerLogic marker = new MarkerLogic(true,Marker.Type.Elephant,new MarkerPosition(0, 0));
            board.addMarker(marker);
            // markerXY is indexed [x, y] and holds the same instance that was added.
            Assert.AreEqual(board.markerXY[0, 0], marker);
        }

        [Test]
        public void board_moveFromTo()
        {
            BoardLogic board = new BoardLogic();
            board.addMarker(new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(0, 0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(1, 0)));
            board.addMarker(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1, 1)));

            // Four moves are refused: from the empty square (2,0), a giraffe going diagonal, a
            // giraffe onto its own chick, and a target off the board at y = -1.
            Assert.AreEqual(board.moveFromTo(new MarkerPosition(2, 0),new MarkerPosition(1,0)),false);
            Assert.AreEqual(board.moveFromTo(new MarkerPosition(1, 0),new MarkerPosition(2,1)),false);
            Assert.AreEqual(board.moveFromTo(new MarkerPosition(1, 0),new MarkerPosition(0,0)),false);
            Assert.AreEqual(board.moveFromTo(new MarkerPosition(1, 0),new MarkerPosition(1,-1)),false);

            Assert.AreEqual(board.inactiveList.Count,0);
            // Capturing the enemy chick at (1,1) succeeds and moves that chick into inactiveList.
            Assert.AreEqual(board.moveFromTo(new MarkerPosition(1, 0),new MarkerPosition(1,1)),true);
            Assert.AreEqual(board.inactiveList.Count,1);

            // moveFromTo does not enforce turns: the same player 1 giraffe moves twice more in a
            // row and both moves are accepted.
            Assert.AreEqual(board.moveFromTo(new MarkerPosition(1,1),new MarkerPosition(1,2)),true);
            Assert.AreEqual(board.moveFromTo(new MarkerPosition(1,2),new MarkerPosition(1,3)),true);

        }

        [Test]
        public void board_chick()
        {
            BoardLogic board = new BoardLogic();
            MarkerLogic marker1 =new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(0, 2));
            board.addMarker(marker1);
            MarkerLogic marker2 = new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(0, 1));
            board.addMarker(marker2);
            Assert.AreEqual(marker1.markerType,Marker.Type.Chick);
            // Reaching y = 3 promotes a player 1 chick; the change is made on the test's own
            // marker1 object.
            board.moveFromTo(new MarkerPosition(0, 2), new MarkerPosition(0, 3));
            Assert.AreEqual(marker1.markerType,Marker.Type.Chicken);    
            // Promotion applies only to the marker that moved; the player 2 chick is still a
            // chick.
            Assert.AreEqual(marker2.markerType,Marker.Type.Chick);
            // For player 2 the promotion row is y = 0.
            board.moveFromTo(new MarkerPosition(0, 1), new MarkerPosition(0, 0));
            Assert.AreEqual(marker2.markerType,Marker.Type.Chicken);
        }
        [Test]
        public void board_finish_lionKilled()
        {
            BoardLogic board = new BoardLogic();

            board.addMarker(new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(0, 0)));
            board.addMarker(new MarkerLogic(false,Marker.Type.Lion,new MarkerPosition(0, 1)));
            Assert.AreEqual(board.isGameFinished, false);
            // Player 1's lion taking player 2's lion ends the game.
            board.moveFromTo(new MarkerPosition(0, 0), new MarkerPosition(0, 1));
            Assert.AreEqual(board.isGameFinished, true);

            board = new BoardLogic();
            board.addMarker(new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(0, 0)));
            board.addMarker(new MarkerLogic(false,Marker.Type.Lion,new MarkerPosition(0, 1)));
            Assert.AreEqual(board.isGameFinished, false);
            // The reverse capture on a new board also ends it, so the rule holds for either side.
            board.moveFromTo(new MarkerPosition(0, 1), new MarkerPosition(0, 0));
            Assert.AreEqual(board.isGameFinished, true);
        }
        [Test]
        public void board_finish_lionReachesEnd()
        {
            BoardLogic board = new BoardLogic();

            board.addMarker(new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(0, 2)));
            board.addMarker(new MarkerLogic(false,Marker.Type.Elephant,new MarkerPosition(1,2)));

            // The lion reaches the far row at (0,3), but the enemy elephant on (1,2) attacks that
            // square diagonally, and the test expects the game to go on.
            board.moveFromTo(new MarkerPosition(0, 2), new MarkerPosition(0, 3));

            Assert.AreEqual(board.isGameFinished, false);

            // At (1,3) the elephant's diagonals (0,3), (2,3), (0,1), (2,1) miss the lion, and the
            // game is expected to end.
            board.moveFromTo(new MarkerPosition(0, 3), new MarkerPosition(1, 3));
            Assert.AreEqual(board.isGameFinished, true);

            board = new BoardLogic();

            // A player 2 lion alone on the board ends the game on reaching y = 0.
            board.addMarker(new MarkerLogic(false,Marker.Type.Lion,new MarkerPosition(0,1)));
            Assert.AreEqual(board.isGameFinished, false);
            board.moveFromTo(new MarkerPosition(0, 1), new MarkerPosition(0, 0));
            Assert.AreEqual(board.isGameFinished,true);

        }
        [Test]
        public void board_finish_noMarkersLeft()
        {
            BoardLogic board = new BoardLogic();
           
            board.addMarker(new MarkerLogic(true,Marker.Type.Elephant,new MarkerPosition(0, 0)));
            board.addMarker(new MarkerLogic(false,Marker.Type.Elephant,new MarkerPosition(1,1)));

            // The elephant takes the only player 2 marker on the board, and the game is expected
            // to end.
            board.moveFromTo(new MarkerPosition(0,0),new MarkerPosition(1,1));
            Assert.AreEqual(board.isGameFinished,true);

        }
        [Test]
        public void board_makeMarkerActive()
        {
            BoardLogic board = new BoardLogic();
            board.addMarker(new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(0,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(1,0)));
            board.addMarker(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,1)));

            var ps =  board.getPositionsEmpty();
			MarkerLogic catchMarker;
            // The board has 12 squares; three are occupied, so exactly these 9 are reported empty.
            Assert.IsTrue(ps.SetEquals( new HashSet<MarkerPosition>(){ new 
MarkerPosition(2,0),new MarkerPosition(0,1),new MarkerPosition(2,1),new MarkerPosition(0,2),new 
MarkerPosition(1,2), new MarkerPosition(2,2), new MarkerPosition(0,3),new MarkerPosition(1,3), new 
MarkerPosition(2,3)}));
            // The giraffe captures the player 2 chick, which becomes the single entry in the hand
            // list.
            board.moveFromTo(new MarkerPosition(1,0),new MarkerPosition(1,1));
            Assert.AreEqual(board.inactiveList.Count, 1);
            catchMarker = board.inactiveList[0];

            // The caller sets the marker's position before calling makeMarkerActive; dropping onto
            // the occupied (0,0) is refused and the hand still holds one marker.
            catchMarker.position.x = 0; catchMarker.position.y = 0;
            board.makeMarkerActive(catchMarker,new MarkerPosition(0 ,0));
            Assert.AreEqual(board.inactiveList.Count, 1);

            // Dropping onto the empty (2,2) succeeds, removes the marker from the hand and places
            // the same instance on the board.
            catchMarker.position.x = 2; catchMarker.position.y = 2;
            board.makeMarkerActive(catchMarker,new MarkerPosition(2 ,2));
            Assert.AreEqual(board.inactiveList.Count, 0);
            Assert.AreEqual(board.markerXY[2, 2], catchMarker);


        }
        [Test]
        public void board_getMarkersForPlayer()
        {
            //getMarkers
            BoardLogic board = new BoardLogic();
            board.addMarker(new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(0,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(1,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(2,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(1,3)));
            board.addMarker(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,1)));            
            board.addMarker(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,2)));
            // Before any capture the counts are just board markers: 4 for player 1 and 2 for
            // player 2.
            Assert.AreEqual(board.getMarkersForPlayer(true,true).Count,4);
            Assert.AreEqual(board.getMarkersForPlayer(false,true).Count,2);

            board.moveFromTo(new MarkerPosition(1,0),new MarkerPosition(1,1));
            // After one capture player 1 counts 4 on the board plus 1 in hand = 5, and player 2
            // drops to 1.
            Assert.AreEqual(board.getMarkersForPlayer(true,true).Count,5);
            Assert.AreEqual(board.getMarkersForPlayer(false,true).Count,1);
            board.moveFromTo(new MarkerPosition(1,1),new MarkerPosition(1,2));
            // After a second chick is captured, player 1 has 4 on the board and 2 chicks in hand;
            // the count is 5 with true and 6 with false, which fits the two identical chicks in
            // hand being counted once when the second argument is true.
            Assert.AreEqual(board.getMarkersForPlayer(true,true).Count,5);
            Assert.AreEqual(board.getMarkersForPlayer(true,false).Count,6);
            var catchMarker= board.inactiveList[0]; 
            catchMarker.position.x = 2; catchMarker.position.y = 3;
            // Dropping one chick at (2,3) gives 5 on the board plus 1 in hand, so the count with
            // true is 6.
            board.makeMarkerActive(catchMarker,new MarkerPosition(2 ,3));
            Assert.AreEqual(board.getMarkersForPlayer(true,true).Count,6);
        }
       
        [Test]
        public void board_clone()
        {
            BoardLogic board = new BoardLogic();
            MarkerLogic marker1 =new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(1,1));
            MarkerLogic marker2 =new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,2));
            MarkerLogic marker3 =new MarkerLogic(false,Marker.Type.Lion,new MarkerPosition(1,3));
            board.addMarker(new MarkerLogic(true,Marker.Type.Elephant,new MarkerPosition(0,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(1,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(2,0)));
            board.addMarker(marker1);
            board.addMarker(new MarkerLogic(false,Marker.Type.Giraffe,new MarkerPosition(0,3)));
            board.addMarker(marker3);
            board.addMarker(new MarkerLogic(false,Marker.Type.Elephant,new MarkerPosition(2,3)));
            board.addMarker(marker2);

            // The standard start: four markers per side.
            Assert.AreEqual(board.getMarkersForPlayer(true,true).Count,4);
            Assert.AreEqual(board.getMarkersForPlayer(false,true).Count,4);

            // moveTo takes the marker object rather than a start square; marker1 captures marker2
            // at (1,2), giving counts of 5 and 3.
            board.moveTo(marker1,new MarkerPosition(1,2));

            Assert.AreEqual(board.getMarkersForPlayer(true,true).Count,5);
            Assert.AreEqual(board.getMarkersForPlayer(false,true).Count,3);

            // The player 2 lion then captures marker1, so each side has captured one chick.
            board.moveTo(marker3,new MarkerPosition(1,2));
            BoardLogic newBoard = board.Clone();
            // The clone has one inactiveList that holds both captured chicks, one taken by each
            // player, for a total of 2; Contains matches them by Equals.
            Assert.AreEqual(newBoard.inactiveList.Count,2);
            Assert.AreEqual(newBoard.inactiveList.Contains(marker1),true);
            Assert.AreEqual(newBoard.inactiveList.Contains(marker2),true);

        }

        [Test]
        public void board_getMovablePositionsFor()
        {
            BoardLogic board = new BoardLogic();

            board.addMarker(new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(0,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(1,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(2,0)));
            board.addMarker(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(1,3)));
            board.addMarker(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,1)));            
            board.addMarker(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,2)));

            // The giraffe at (1,0) is blocked by its own markers on (0,0) and (2,0) and the board
            // edge, leaving only the capture at (1,1).
            var ps = board.getMovablePositionsFor(board.markerXY[1,0]);
            Assert.IsTrue(ps.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(1,1)}));
            board.moveFromTo(new MarkerPosition(1,0),new MarkerPosition(1,1));
            board.moveFromTo(new MarkerPosition(1,1),new MarkerPosition(1,2));
            // After two captures the giraffe sits at (1,2); (1,3) holds its own giraffe, so only
            // (1,1), (0,2) and (2,2) remain.
            ps = board.getMovablePositionsFor(board.markerXY[1,2]);
            //詳細
            Assert.IsTrue(ps.SetEquals(new HashSet<MarkerPosition>()
                                       {new MarkerPosition(1,1),new MarkerPosition(0,2),new MarkerPosition(2,2)}));




        }
        [Test]
        public void board_moveTo()
        {
            BoardLogic board = new BoardLogic();
            MarkerLogic marker1 = new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(0,0));
            MarkerLogic marker2 = new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(1,0));
            MarkerLogic marker3 = new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,1));
            MarkerLogic marker4 = new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(2,2));

            board.addMarker(marker1);
            board.addMarker(marker2);
            board.addMarker(marker3);
            
	
            // marker4 was never added to the board, so moveTo refuses it.
            Assert.AreEqual((board.moveTo(marker4,new MarkerPosition(2,1))),false);
            // These are the same refusals as in board_moveFromTo: diagonal, own marker, off board.
            Assert.AreEqual((board.moveTo(marker2,new MarkerPosition(2,1))),false);
            Assert.AreEqual((board.moveTo(marker2,new MarkerPosition(0,0))),false);
            Assert.AreEqual((board.moveTo(marker2,new MarkerPosition(1,-1))),false);
            
            Assert.AreEqual(board.inactiveList.Count,0);
            // The capture on (1,1) puts the player 2 chick into the hand list.
            Assert.AreEqual((board.moveTo(marker2,new MarkerPosition(1,1))),true);
            Assert.AreEqual(board.inactiveList.Count,1);

            Assert.AreEqual((board.moveTo(marker2,new MarkerPosition(1,2))),true);
            Assert.AreEqual((board.moveTo(marker2,new MarkerPosition(1,3))),true);

            // marker3 is now the captured chick; moveTo also drops markers from the hand, refusing
            // the occupied (0,0) and accepting the empty (2,3).
            Assert.AreEqual((board.moveTo(marker3,new MarkerPosition(0,0))),false);
            Assert.AreEqual((board.moveTo(marker3,new MarkerPosition(2,3))),true);

        }
        [Test]
        public void board_isCanKill()
        {
            BoardLogic board = new BoardLogic();
            MarkerLogic marker1 = new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(0,0));
            MarkerLogic marker2 = new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(1,0));
            MarkerLogic marker3 = new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,1));

            board.addMarker(marker1);
            board.addMarker(marker2);
            board.addMarker(marker3);
            // The first argument is the attacker and the second the target: the giraffe reaches
            // (1,1) orthogonally, and the player 2 chick reaches (1,0) by its forward step.
            Assert.AreEqual((board.isCanKill(marker2,marker3)),true);
            Assert.AreEqual((board.isCanKill(marker3,marker2)),true);
            // The two chicks are diagonal to each other and chicks only step straight forward, so
            // neither can take the other.
            Assert.AreEqual((board.isCanKill(marker1,marker3)),false);
            Assert.AreEqual((board.isCanKill(marker3,marker1)),false);

        }

        [Test]
        public void board_getMarkerByPositionIndex()
        {
            bool isPlayer1 = true;
            BoardLogic board = new BoardLogic();
            List<MarkerLogic> markers = new List<MarkerLogic>();

            markers.Add(new MarkerLogic(true,Marker.Type.Elephant,new MarkerPosition(0,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(1,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(2,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(1,1)));
            markers.Add(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,2)));
            markers.Add(new MarkerLogic(false,Marker.Type.Giraffe,new MarkerPosition(0,3)));
            markers.Add(new MarkerLogic(false,Marker.Type.Lion,new MarkerPosition(1,3)));
            markers.Add(new MarkerLogic(false,Marker.Type.Elephant,new MarkerPosition(2,3)));

            foreach (var marker in markers)
            {
                board.addMarker(marker);
            }
            // Player 1's chick takes player 2's chick, then player 2's lion takes player 1's
            // chick, so each side has one chick in hand.
            board.moveFromTo(new MarkerPosition(1, 1), new MarkerPosition(1, 2));
            board.moveFromTo(new MarkerPosition(1, 3), new MarkerPosition(1, 2));

            //test1
            var m1 = board.getMarker(0,isPlayer1);
            // Index 0 yields the player 1 elephant standing on (0,0).
            Assert.AreEqual((m1.markerType == Marker.Type.Elephant && m1.isPlayer1 == isPlayer1),true);

            //test2
            m1 = board.getMarker(12,isPlayer1);
            // Index 12 is one past the 12 board squares and yields the chick held in player 1's
            // hand.
            Assert.AreEqual((m1.markerType == Marker.Type.Chick),true);

            //test3
            m1 = board.getMarker(13,isPlayer1);
            // Index 13 gives null, because only one marker is in hand.
            Assert.AreEqual((m1 == null),true);

            //test4
            m1 = board.getMarker(12,!isPlayer1);
            // With the same index, player 2 gets its own captured chick.
            Assert.AreEqual((m1.markerType == Marker.Type.Chick),true);

            //test5
            m1 = board.getMarker(11,!isPlayer1);
            // Index 11 with player 2 yields player 2's elephant on (2,3).
            Assert.AreEqual((m1.markerType == Marker.Type.Elephant && m1.isPlayer1 != isPlayer1),true);



        }



        [Test]
        public void board_monkey_getMovablePositions()
        {
            BoardLogic board = new BoardLogic();
            MarkerLogic marker1 = new MarkerLogic(true,Marker.Type.Monkey,new MarkerPosition(0,0));
            MarkerLogic marker2 = new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(0,1));
            MarkerLogic marker3 = new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(0,2));

            board.addMarker(marker1);
            board.addMarker(marker2);
            board.addMarker(marker3);
            // The monkey's column is blocked by its own giraffe on (0,1), so only the sideways
            // step to (1,0) is left.
            var ps1 = marker1.getMovablePositions(board);
            Assert.IsTrue(ps1.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(1,0)}));


            board = new BoardLogic();
            marker1 = new MarkerLogic(true,Marker.Type.Monkey,new MarkerPosition(0,0));
            marker2 = new MarkerLogic(false,Marker.Type.Giraffe,new MarkerPosition(0,2));
            marker3 = new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(0,3));

            board.addMarker(marker1);
            board.addMarker(marker2);
            board.addMarker(marker3);
            // With enemies in the column, the monkey slides through (0,1) and may capture at
            // (0,2), but it cannot pass that giraffe to reach the chick on (0,3).
            ps1 = marker1.getMovablePositions(board);
            Assert.IsTrue(ps1.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(1,0),new 
MarkerPosition(0,1),new MarkerPosition(0,2)}));


        }
        [Test]
        public void board_repeat_move()
        {
            BoardLogic board = new BoardLogic();

            MarkerLogic marker1 = new MarkerLogic(true,Marker.Type.Monkey,new MarkerPosition(2,2));
            MarkerLogic marker2 = new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(0,1));
            MarkerLogic marker3 = new MarkerLogic(false,Marker.Type.Giraffe,new MarkerPosition(0,2));

            board.addMarker(marker1);
            board.addMarker(marker2);
            board.addMarker(marker3);

            // Both giraffes step out and back, so after the fourth move the position is the same
            // as at the start.
            Assert.AreEqual(board.moveTo(marker2,new MarkerPosition(1,1)),true);
            Assert.AreEqual(board.moveTo(marker3,new MarkerPosition(1,2)),true);
            Assert.AreEqual(board.moveTo(marker2,new MarkerPosition(0,1)),true);
            Assert.AreEqual(board.moveTo(marker3,new MarkerPosition(0,2)),true);
            // Moving to (1,1) again would recreate the position reached after the first move, so
            // the move is refused.
            Assert.AreEqual(board.moveTo(marker2,new MarkerPosition(1,1)),false);
            // The same rule is applied to the move list: (1,1) is missing, leaving (0,0) and the
            // capture at (0,2); (-1,1) is off the board.
            HashSet<MarkerPosition> ps = board.getMovablePositionsFor(marker2);
            Assert.IsTrue(ps.SetEquals(new HashSet<MarkerPosition>(){new MarkerPosition(0,0),new 
MarkerPosition(0,2)}));

        }
        /// <summary>
        /// Renders all 64 bits of n as '0'/'1' characters, with the most significant bit first; for
        /// n = 5 the result is 61 zeros followed by "101".
        /// </summary>
        public static string GetIntBinaryString ( ulong n )
        {
            char[] b = new char[64];
            int pos = 63;
            // Bit i goes to index 63 - i, because pos starts at 63 and drops by one each pass, so
            // bit 0 ends up as the last character.
            for ( int i = 0 ; i < 64 ; i ++ )
            {
                if (( n & ( 1UL << i ) )  != 0 )
                {
                    b[pos] = '1';
                }
                else
                {
                    b[pos] = '0';
                }
                pos --;
            }
            return new string ( b );
        }

        /// <summary>
        /// Plays a fixed sequence from the standard start and prints the move that GameAI picks.
        /// </summary>
        public void ai_searchAfterMoves()
        {

            BoardLogic board = new BoardLogic();
            List<MarkerLogic> markers = new List<MarkerLogic>();

            markers.Add(new MarkerLogic(true,Marker.Type.Elephant,new MarkerPosition(0,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(1,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(2,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(1,1)));
            markers.Add(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,2)));
            markers.Add(new MarkerLogic(false,Marker.Type.Giraffe,new MarkerPosition(0,3)));
            markers.Add(new MarkerLogic(false,Marker.Type.Lion,new MarkerPosition(1,3)));
            markers.Add(new MarkerLogic(false,Marker.Type.Elephant,new MarkerPosition(2,3)));

            foreach (var marker in markers)
            {
                board.addMarker(marker);
            }
            // Traced from the start: player 2's lion goes to (0,2), player 1's giraffe to (2,1),
            // player 2's chick takes on (1,1), player 1's elephant takes it back, the lion returns
            // and then advances to (1,2), the elephant goes to (2,2), and the captured chick is
            // dropped on (1,1); the return values are ignored, so a refused move would leave the
            // board unchanged without notice.
            board.moveTo(markers[6],new MarkerPosition(0,2)) ;
            board.moveTo(markers[2],new MarkerPosition(2,1)) ;
            board.moveTo(markers[4],new MarkerPosition(1,1)) ;
            board.moveTo(markers[0],new MarkerPosition(1,1)) ;
            board.moveTo(markers[6],new MarkerPosition(1,3)) ;
            board.moveTo(markers[0],new MarkerPosition(2,2)) ;
            board.moveTo(markers[6],new MarkerPosition(1,2)) ;
            board.moveTo(markers[4],new MarkerPosition(1,1)) ;

            GameAI ai = new GameAI ();
            Console.WriteLine ("test ai 1");
            // The search stores its choice in resultMarker and resultPosition, which are read only
            // after startSearch returns.
            ai.startSearch (board, 4, false);
            Console.WriteLine ("marker1 " + ai.resultMarker);
            Console.WriteLine ("marker2 " + ai.resultPosition);
            Assert.AreEqual(0,1);



        }
        /// <summary>
        /// Builds a position by assignment instead of by moves: assuming every move above is
        /// accepted, it puts the same marker types on the same squares as ai_searchAfterMoves
        /// leaves them, with one chick in hand.
        /// </summary>
        public void ai_searchOnBuiltPosition()
        {
            
            BoardLogic board = new BoardLogic();
            List<MarkerLogic> markers = new List<MarkerLogic>();
            
            markers.Add(new MarkerLogic(true,Marker.Type.Elephant,new MarkerPosition(0,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Lion,new MarkerPosition(1,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Giraffe,new MarkerPosition(2,0)));
            markers.Add(new MarkerLogic(true,Marker.Type.Chick,new MarkerPosition(1,1)));
            markers.Add(new MarkerLogic(false,Marker.Type.Chick,new MarkerPosition(1,2)));
            markers.Add(new MarkerLogic(false,Marker.Type.Giraffe,new MarkerPosition(0,3)));
            markers.Add(new MarkerLogic(false,Marker.Type.Lion,new MarkerPosition(1,3)));
            markers.Add(new MarkerLogic(false,Marker.Type.Elephant,new MarkerPosition(2,3)));
            
            // Positions are replaced before the markers are added, so addMarker sees only the
            // final squares.
            markers[0].position = new MarkerPosition (2, 2);
            markers[1].position = new MarkerPosition (1, 0);
            markers[2].position = new MarkerPosition (2, 1);
            markers[3].position = new MarkerPosition (1, 1);
            // This chick is the one in hand; (-1,-1) is its only coordinate outside the board, and
            // it is put into inactiveList directly before the addMarker loop.
            markers[4].position = new MarkerPosition (-1, -1);
            markers[5].position = new MarkerPosition (0, 3);
            markers[6].position = new MarkerPosition (1, 2);
            markers[7].position = new MarkerPosition (2, 3);
            board.inactiveList.Add(markers[4]);

            foreach (var marker in markers)
            {
                board.addMarker(marker);
            }

            GameAI ai = new GameAI ();
            Console.WriteLine ("test ai 1");
            // Same call as above on the built position, printing the chosen marker and square.
            ai.startSearch (board, 2, false);
            Console.WriteLine ("marker1 " + ai.resultMarker);
            Console.WriteLine ("marker2 " + ai.resultPosition);

            Assert.AreEqual(0,1);

            
        }
    }

}
