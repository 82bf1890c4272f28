using UnityEngine;

/// <summary>
/// The level's bonus item record, on the exit beside Exiter: when the guy arrives, stores 1 under
/// the zone's key for this item if its pickup has been taken.
/// </summary>
public class ObjPlusFinisher : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key filled with the zone name and the item index counted from zero.
	/// </summary>
	public static readonly string PROP_NAME = "obj_plus:{0}-{1}";

	public string zoneName;
	public int objPlusIndex;
	public GameObject objPlus;

	public void checkObjPlus()
	{
		// The pickup destroys itself when the guy touches it.
		if (objPlus == null)
		{
			PlayerPrefs.SetInt(string.Format(PROP_NAME, zoneName, objPlusIndex), 1);
		}
	}
}
