/*
 * Flies a ghost along a cubic Bezier curve from its spawn point to the player at height 6. It
 * starts from rest, accelerates, and faces along its motion. On arrival it destroys itself and
 * calls PlayerCtrl's GetSoul. Start derives the flight time from distance, Fly builds the path and
 * motion constants, and Update advances the curve parameter.
 */
using UnityEngine;

public class GhostAnimation : MonoBehaviour
{
    [HideInInspector]
    private Vector3 origin;

    [HideInInspector]
    private Vector3 destination;

    private Transform tr;
    private Vector3 currentPos;
    private Vector3 forward;

    private bool flag_flying;

    private Bezier b;
    private float normalizedTime;
    private float acceleration;
    private float speed;

    private void Awake()
    {
        tr = transform;
    }

    private void Start()
    {
        Vector3 pos = PlayerCtrl.Instance.tr.position;
		float distance = (pos - transform.position).magnitude;
        // Flight time is distance divided by 80. For example, a ghost 40 units away gets t = 0.5.
        Fly(transform.position, distance / 80f);

        currentPos = tr.position;
    }

    public void CreatePath(Vector3 o)
    {
        origin = o;

        Vector3 dest = PlayerCtrl.Instance.tr.position;
        dest.y = 6f;

        b = new Bezier();

        Vector3 inter = o;
        Vector3 inter2 = dest;

		// Both inner control points shift 10 on x toward the side the origin lies on, so the curve
		// bows away from x = 0.
		inter.x = inter.x > 0 ? inter.x + 10f : inter.x - 10f;
		inter.z -= 5f;
        inter2.x = inter.x > 0 ? dest.x + 10f : dest.x - 10f;


        b.CreatePath(origin, inter, inter2, dest);
    }

    public void Fly(Vector3 origin, float t)
    {
        flag_flying = true;
        normalizedTime = 0f;

        CreatePath(origin);

        // With constant acceleration from rest, progress is a·t²/2. Setting a = 2/t² makes
        // normalizedTime reach about 1 after t seconds.
        acceleration = 2f / (t * t);
        speed = 0f;
    }

    void Update()
    {
        if (flag_flying)
        {
            speed += acceleration * Time.deltaTime;
            normalizedTime += speed * Time.deltaTime;
            tr.position = b.BezierPathCalculation(normalizedTime);

            forward = currentPos;

            // Looks at the previous position, so the ghost's forward axis points back along its
            // path.
            if (forward != tr.position)
            {
                tr.LookAt(forward);
            }
            currentPos = tr.position;

            if (normalizedTime > 1f)
            {
                Destroy(gameObject);
                PlayerCtrl.Instance.GetSoul();
            }

        }
        
    }
}
