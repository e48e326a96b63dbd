/*
 * Feeds the table one row per entry in GameData.groupMemberList, reusing a parked cell of the
 * prefab's reuseIdentifier or else instantiating the prefab. Start registers it as data source,
 * which ReloadData needs because it calls the source without a null check.
 */
using UnityEngine;
using Prinovio;

/// <summary>
/// The leaderboard table's data source: one VisibleCounterCell a group member.
/// </summary>
public class SimpleTableViewController : MonoBehaviour, ITableViewDataSource
{
	public TableView m_tableView;
	public VisibleCounterCell m_cellPrefab;

	void Start()
	{
		m_tableView.dataSource = this;
	}

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return GameData.groupMemberList.Count;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		VisibleCounterCell cell = tableView.GetReusableCell(m_cellPrefab.reuseIdentifier) as VisibleCounterCell;
		if (cell == null)
		{
			cell = Instantiate(m_cellPrefab, Vector3.zero, Quaternion.identity) as VisibleCounterCell;
		}
		cell.SetRowNumber(row);
		return cell;
	}
}
