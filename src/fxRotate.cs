/*
 * Swings or spins a body. In vector mode it rocks the object's up axis back and forth between
 * startRotation and stopRotation, optionally eased, sleeping at each end. Otherwise it spins
 * continuously about local z at timeToMove degrees per second. Start precomputes the axis, sweep
 * angle and base rotation that Update applies, through the rigidbody when it is not kinematic and
 * through the transform when it is.
 */
using System;

using UnityEngine;

public class fxRotate : MonoBehaviour
{
    public bool moveBetweenVectors = true;
    public bool opposite = false;
    public Vector3 startRotation = Vector3.zero;
    public Vector3 stopRotation = new Vector3(1f, 1f, 0f);
    public float timeToMove = 1.0f;
    public bool linearMove = true;
    public float sleepTime = 1.0f;

    private Vector3 rotationDirection = Vector3.forward;
    private float angleBetwen = 0.0f;
    private float time = 0f;
    private float currentTime;
    private Quaternion rotateStart;

    //---------------------------------
    Rigidbody rme;
    Transform tme;
    float m_sleepTime;
    bool m_flipFlop;

    public void OnDrawGizmos()
    {
        // Normalizes the public fields in place, so the drawn lines are one unit long.
        startRotation.Normalize();
        stopRotation.Normalize();

        Vector3 cPos = transform.position;

        Gizmos.color = Color.white;
        Gizmos.DrawLine(cPos, startRotation + cPos);
        Gizmos.DrawSphere(startRotation + cPos, 0.05f);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(cPos, stopRotation + cPos);
        Gizmos.DrawSphere(stopRotation + cPos, 0.05f);
    }

    public void Start()
    {
        startRotation.Normalize();
        stopRotation.Normalize();

        if (moveBetweenVectors)
        {
            // The axis is the cross product of the two directions; opposite flips it, which sweeps
            // the long way round.
            this.rotationDirection = Vector3.Cross(this.startRotation, this.stopRotation).normalized * (this.opposite ? -1.0f : 1.0f);

            Vector3 rs = this.startRotation;
            this.angleBetwen = 0f;
            // Measures the sweep by turning 1° at a time until within 1° of stopRotation, up to
            // 360°: start up and stop right give 90°, or about 270° with opposite.
            while (this.angleBetwen < 360.0f)
            {
                float ra = Mathf.Abs(Vector3.Angle(rs, this.stopRotation));
                if (ra < 1.0f)
                {
                    this.angleBetwen += ra;
                    break;
                }

                Quaternion quat = Quaternion.AngleAxis(1.0f, this.rotationDirection);
                rs = quat * rs;

                this.angleBetwen += 1.0f;
            }

            // The base rotation points the object's up along startRotation, and the swing angle is
            // applied on top about the axis.
            this.rotateStart = Quaternion.FromToRotation(Vector3.up, this.startRotation);
        }
        else
        {
            this.rotationDirection = Vector3.forward * (this.opposite ? -1.0f : 1.0f);
            this.rotateStart = this.transform.rotation;
        }

        // The sign is dropped, so only opposite sets the direction.
        this.timeToMove = Mathf.Abs(this.timeToMove);

		currentTime = 0f;

        ///-------------------------------------
        rme = rigidbody;
        tme = transform;
    }

    public void Update()
    {
        if (this.moveBetweenVectors)
        {
            if (m_sleepTime > 0f)
            {
                m_sleepTime -= Time.deltaTime;
                return;
            }
            this.currentTime += Time.deltaTime;
            float t = 0f;
            if (this.linearMove)
            {
                // One leg takes timeToMove / 2 seconds, so a full swing there and back takes
                // timeToMove.
                t = Mathf.PingPong(this.currentTime / (this.timeToMove * 0.5f), 1.0f);
            }
            else
            {
                t = 1 - Mathf.Sin(Mathf.PI * Mathf.PingPong(this.currentTime / (this.timeToMove * 0.5f), 1.0f) + Mathf.PI * 0.5f);
                t = t  * 0.5f;
            }

            // m_flipFlop alternates the two end checks so each end starts one sleep; since t
            // begins near 0, the first frames pause at once.
            if (t <= 0.05f && !m_flipFlop)
            {
                m_sleepTime = sleepTime;
                m_flipFlop = true;
            }
            else if (t >= 0.95f && m_flipFlop)
            {
                m_sleepTime = sleepTime;
                m_flipFlop = false;
            }


            float angle = Mathf.Lerp(0f, this.angleBetwen, t);
            

            if (!rme.isKinematic)
            {
                rme.MoveRotation(Quaternion.AngleAxis(angle, rotationDirection) * rotateStart);
            } else
            {
                tme.rotation = Quaternion.AngleAxis(angle, rotationDirection) * rotateStart;
            }
            
        }
        else
        {
            // Here currentTime is an angle in degrees, wrapped at 360 to keep it small; timeToMove
            // 90 gives a quarter turn per second.
            this.currentTime += Time.deltaTime * this.timeToMove;
            this.currentTime %= 360.0f;

            if (!rme.isKinematic)
            {
                rme.MoveRotation(rotateStart * Quaternion.Euler(rotationDirection * currentTime));
            } else
            {
                tme.rotation = rotateStart * Quaternion.Euler(rotationDirection * currentTime);
            }
        }
    }
}
