/*
 * Base table cell; reuse identifier defaults to the concrete subclass's name.
 */
using UnityEngine;

namespace Prinovio
{
	public class TableViewCell : MonoBehaviour
	{
		public virtual string reuseIdentifier
		{
			get { return this.GetType().Name; }
		}
	}
}
