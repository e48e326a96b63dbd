/*
 * Turns a MarkerLogic's state into the piece's look on screen. UpdateByLogic picks the sprite for
 * the logic's type and faces the piece by its owner. It then places the piece on the board grid at
 * full size, or in a fixed side slot at 0.4 scale when the logic is not active. isContainsVector
 * hit-tests a point against the sprite's world bounds.
 */
using UnityEngine;

public class Marker : MonoBehaviour {

	/// <summary>
	/// Size comes after the six piece kinds and has no case in setSprite or in the slot tables.
	/// </summary>
	public enum Type { Lion = 0, Elephant, Giraffe, Chick, Chicken, Monkey, Size };

	public MarkerLogic logic;
	
	public Sprite spriteLion;
	public Sprite spriteElephant;
	public Sprite spriteGiraffe;
	public Sprite spriteChick;
	public Sprite spriteChicken;
	public Sprite spriteMonkey;

	public void UpdateByLogic(bool isGibo = false) 
	{
		if( logic == null ) return;

		setSprite(logic.markerType);

		if( logic.isPlayer1 ) {
			transform.rotation = Quaternion.Euler(0, 0, 0);
		} else {
			transform.rotation = Quaternion.Euler(0, 0, 180);
		}

		if( logic.isActive() )
		{
			transform.localScale = Vector3.one * 1.0f;
			transform.localPosition = Marker.getVectorFromMarkerPosition(logic.position);
		}
		else
		{
			transform.localScale = Vector3.one * 0.4f;
			transform.localPosition = Marker.getVectorInactiveMarker(logic.isPlayer1, logic.markerType, isGibo);
		}
	}

	private static Vector3 getVectorFromMarkerPosition(MarkerPosition position)
	{
		// Maps a grid cell to a local position, e.g. x=1, y=2 gives (-3.25+3.23, -4.8+6.46) =
		// (-0.02, 1.66).
		return new Vector3(-3.25f+position.x*3.23f, -4.8f+position.y*3.23f, 0);
	}

	private static Vector3 getVectorInactiveMarker(
		bool isPlayer1, Type markerType, bool isGibo)
	{
		Vector3 vec;

		// Each type has exactly one slot, so every held piece of a type lands on the same spot;
		// Lion and Chicken, and Monkey in gibo mode, have no case and go to (100, 100).
		if( !isGibo )
		{
			switch( markerType )
			{
			case Marker.Type.Chick:
				vec = new Vector3(2.5f, 7.41f, 0);
				break;
				
			case Marker.Type.Elephant:
				vec = new Vector3(1f, 7.41f, 0);
				break;
				
			case Marker.Type.Giraffe:
				vec = new Vector3(-0.5f, 7.41f, 0);
				break;
				
			case Marker.Type.Monkey:
				vec = new Vector3(-0.5f, 8.81f, 0);
				break;
				
			default:
				vec = new Vector3(100, 100, 0);
				break;
			}
		}
		else
		{
			switch( markerType )
			{
			case Marker.Type.Chick:
				vec = new Vector3(4f, 7.9f, 0);
				break;
				
			case Marker.Type.Elephant:
				vec = new Vector3(2f, 7.9f, 0);
				break;
				
			case Marker.Type.Giraffe:
				vec = new Vector3(0f, 7.9f, 0);
				break;
							
			default:
				vec = new Vector3(100, 100, 0);
				break;
			}
		}

		// Player1's slots are the point mirror of the other side's, e.g. Chick (2.5, 7.41) becomes
		// (-2.5, -7.41).
		if( isPlayer1 )
			vec = -vec;

		return vec;
	}

	public bool isContainsVector(Vector3 vec)
	{
		// z is copied from the marker so that only x and y decide whether the point is inside the
		// bounds.
		vec.z = transform.position.z;

		if( renderer.bounds.Contains(vec) ) { return true; }
		else { return false; }
		}

	public void setSprite(Type _type)
	{
		// Any value without a case, such as Size, leaves the current sprite unchanged.
		switch(_type) {
		case Type.Lion : {
			GetComponent<SpriteRenderer>().sprite = spriteLion;
		}break;
		case Type.Elephant : {
			GetComponent<SpriteRenderer>().sprite = spriteElephant;
		}break;
		case Type.Giraffe : {
			GetComponent<SpriteRenderer>().sprite = spriteGiraffe;
		}break;
		case Type.Chick : {
			GetComponent<SpriteRenderer>().sprite = spriteChick;
		}break;
		case Type.Chicken : {
			GetComponent<SpriteRenderer>().sprite = spriteChicken;
		}break;
		case Type.Monkey : {
			GetComponent<SpriteRenderer>().sprite = spriteMonkey;
		}break;
		}
	}
}
