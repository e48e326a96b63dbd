/*
 * Lays out rows by asking the data source for a count and then for one cell per row, and it builds
 * every row, not only those on screen. ReloadData first hides each shown cell and pushes it onto a
 * stack keyed by its reuseIdentifier. As a result, a source that calls GetReusableCell during the
 * rebuild gets those cells back before it makes new ones.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Prinovio
{
	/// <summary>
	/// Supplies the rows of a TableView.
	/// </summary>
	public interface ITableViewDataSource
	{
		int GetNumberOfRowsForTableView(TableView tableView);
		TableViewCell GetCellForRowInTableView(TableView tableView, int row);
	}

	/// <summary>
	/// A list of rows built from its data source; cells leaving the list wait for reuse by their
	/// reuseIdentifier.
	/// </summary>
	public class TableView : MonoBehaviour
	{
		public ITableViewDataSource dataSource;

		private UnityEngine.SocialPlatforms.Range m_visibleRowRange;
		private Dictionary<int, TableViewCell> m_visibleCells = new Dictionary<int, TableViewCell>();
		private Dictionary<string, Stack<TableViewCell>> m_reusableCells = new Dictionary<string, Stack<TableViewCell>>();

		public void ReloadData()
		{
			foreach (TableViewCell cell in m_visibleCells.Values)
			{
				cell.gameObject.SetActive(false);
				if (!m_reusableCells.ContainsKey(cell.reuseIdentifier))
					m_reusableCells[cell.reuseIdentifier] = new Stack<TableViewCell>();
				m_reusableCells[cell.reuseIdentifier].Push(cell);
			}
			m_visibleCells.Clear();

			m_visibleRowRange = new UnityEngine.SocialPlatforms.Range(0, dataSource.GetNumberOfRowsForTableView(this));
			for (int row = m_visibleRowRange.from; m_visibleRowRange.Contains(row); row++)
			{
				TableViewCell cell = dataSource.GetCellForRowInTableView(this, row);
				// Reused cells were hidden when they were parked, so they are reparented under the
				// table and shown again.
				cell.transform.SetParent(transform);
				cell.gameObject.SetActive(true);
				m_visibleCells[row] = cell;
			}
		}

		public TableViewCell GetReusableCell(string reuseIdentifier)
		{
			Stack<TableViewCell> cells;
			if (m_reusableCells.TryGetValue(reuseIdentifier, out cells) && cells.Count > 0)
				return cells.Pop();
			return null;
		}
	}
}
