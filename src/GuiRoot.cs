/*
 * Base class for GUI components that report the screen rectangle they cover; by default they cover
 * nothing.
 */
using UnityEngine;

public class GuiRoot : MonoBehaviour
{
	public virtual Rect OccupiedArea
	{
		get { return new Rect(0, 0, 0, 0); }
	}
}
