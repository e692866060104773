using UnityEngine;

/// <summary>
/// Data of one item slot or reward button: its id and group, the objects it is linked to, the
/// button it drives (for a reward button, the button itself) and whether it may be dragged.
/// </summary>
public class ObjManager : MonoBehaviour {
	public int myID;
	public int myGroup;
	public GameObject[] myParts;
	public GameObject btn;
	public bool isDragable;
}
