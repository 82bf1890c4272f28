/*
 * Paired teleport pads: the first two children of a shared parent, each sending accepted objects
 * to the other. Entering one pad hides the object, moves it onto the partner and plays an entry
 * effect. After TIME_TO_SHOW it plays an exit effect on the partner, and half a second later it
 * reactivates the object. Both pads hold the object in obj while it travels: this pad clears it
 * when the object reappears, and the partner clears it in OnTriggerExit, so arriving on the
 * partner never sends the object straight back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Teleport : MonoBehaviour {
    public static readonly float TIME_TO_SHOW = 0.5f;

    //-----------------------------------
    public GameObject objIn;
    public GameObject objOut;
    //-----------------------------------
    GameObject goToPoint;
    GameObject obj;
    Vector3 showObjPos;
    //-----------------------------------

    public void Start() {
        // The partner is whichever of the parent's first two children is not this one, so each
        // pair needs its own parent with the pads as children 0 and 1.
        GameObject p1 = transform.parent.GetChild(0).gameObject;
        GameObject p2 = transform.parent.GetChild(1).gameObject;

        if (p1 != gameObject) {
            goToPoint = p1;
        } else {
            goToPoint = p2;
        }

        obj = null;
    }

    //-----------------------------------
    public void OnTriggerEnter(Collider c) {
        // A pad holding an object is busy and ignores other entries until showObj or OnTriggerExit
        // clears obj.
        if (obj != null) {
            return;
        }

        string tag = c.tag;
        if (tag == Tags.guy || tag == Tags.enemy_friendly || tag == Tags.moving_physic_obj) {
            if (tag == Tags.moving_physic_obj) {
                CutRayOnPhysicBox(c.gameObject);
            }

            obj = c.gameObject;
            obj.SendMessage("DestroyCathPoints", SendMessageOptions.DontRequireReceiver);
            obj.SetActive(false);
            showObjPos = obj.transform.position;
            goToPoint.GetComponent<Teleport>().obj = obj;
            obj.transform.position = goToPoint.transform.position;

            GameObject g = Instantiate(objIn, showObjPos, Quaternion.identity) as GameObject;
            g.SetActive(true);
            Destroy(g, 2f);

            // With TIME_TO_SHOW at 0.5, the entry effect plays now, the exit effect at 0.5 s, and
            // the object is active again at 1.0 s.
            Invoke("showObjOut", TIME_TO_SHOW);
            Invoke("showObj", TIME_TO_SHOW + 0.5f);
        } 
    }

    public void OnTriggerExit(Collider c) {
        if (obj != null && c.gameObject == obj) {
            obj = null;
        }
    }

    //-----------------------------------
    private void showObj() {
        obj.SetActive(true);
        obj = null;
    }

    private void showObjOut() {
        GameObject g = Instantiate(objOut, goToPoint.transform.position, Quaternion.identity) as GameObject;
        g.SetActive(true);
        Destroy(g, 2f);
    }

    /// <summary>
    /// Removes the guy's catch point whose FixedJoint holds this box's rigidbody, stopping at the
    /// first match.
    /// </summary>
    private void CutRayOnPhysicBox(GameObject g) {
        Guy guy = GameObject.FindWithTag(Tags.guy).GetComponent<Guy>();
        LinkedList<CatchPoint> lst = guy.GetCatchPoints();
        FixedJoint fj = null;
        foreach (CatchPoint p in lst) {
            fj = p.GetComponent<FixedJoint>();
            if (fj != null && fj.connectedBody == g.rigidbody) {
                guy.RemoveCathPoint(p);
                break;
            }
        }
    }
}
