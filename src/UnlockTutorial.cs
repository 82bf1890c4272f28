/*
 * Two seconds after start, enables this object's ButtonLevelZone and swaps its "unactive" child
 * for the "active" one.
 */
using System.Collections;

using UnityEngine;

public class UnlockTutorial : MonoBehaviour
{
    public IEnumerator Start()
    {
        yield return new WaitForSeconds(2f);

        ButtonLevelZone blz = GetComponent<ButtonLevelZone>();
        blz.enabled = true;
        transform.FindChild("active").gameObject.SetActive(true);
        transform.FindChild("unactive").gameObject.SetActive(false);
    }
}
