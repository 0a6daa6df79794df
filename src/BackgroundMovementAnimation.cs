/*
 * Scrolls three child sprites leftward at their own speeds, but only when the object has no
 * Animator. Each sprite wraps to rightBound at a random height once it passes leftBound. Fever
 * events from EventManager are subscribed in Start and removed in OnDestroy; they scale all speeds
 * by feverExtra and speed up the Animator when there is one.
 */
using UnityEngine;

public class BackgroundMovementAnimation : MonoBehaviour 
{
	Transform part1;
	Transform part2;
	Transform part3;
	public float speedMax;
	public float speedMin;
	/// <summary>
	/// Per-part speeds for part1 to part3, in local units per second.
	/// </summary>
	float[] speeds = {8.0F, 10.0F, 12.0F};
	public float leftBound;
	public float rightBound;

	public float upBound;
	public float downBound;

	public float feverExtra = 2.0F;

    private Animator backgroundAnimator;

   void OnDestroy()
   {
       EventManager.onFeverStart -= OnFeverStart;
       EventManager.onFeverEnd -= OnFeverEnd;
   }

   void OnFeverStart()
   {
       for (int i = 0; i < speeds.Length; ++i)
       {
           // Each fever start multiplies and each end divides, so speeds only come back if starts
           // and ends pair up: 8 becomes 16 and back to 8 with feverExtra 2, but two starts in a
           // row give 32.
           speeds[i] *= feverExtra;
       }
       speedMax *= feverExtra;
       speedMin *= feverExtra;
       if (backgroundAnimator)
       {
           backgroundAnimator.speed = 6F;
       }
   }
   void OnFeverEnd()
   {
       for (int i = 0; i < speeds.Length; ++i)
       {
           speeds[i] /= feverExtra;
       }
       speedMax /= feverExtra;
       speedMin /= feverExtra;
       if (backgroundAnimator)
       {
           backgroundAnimator.speed = 1F;
       }
   }



   void Awake()
   {
       part1 = transform.FindChild("part_1");
       part2 = transform.FindChild("part_2");
       part3 = transform.FindChild("part_3");
       backgroundAnimator = GetComponent<Animator>();
   }

   void Start()
   {

       EventManager.onFeverStart += OnFeverStart;
       EventManager.onFeverEnd += OnFeverEnd;
   }

   void Update()
   {
       if (!backgroundAnimator)
       {
           if (movingLeft)
           {
               speeds[0] = MoveLeft(part1, speeds[0]);
               speeds[1] = MoveLeft(part2, speeds[1]);
               speeds[2] = MoveLeft(part3, speeds[2]);
           }
           else
           {
               speeds[0] = MoveLeft(part1, speeds[0]);
               speeds[1] = MoveLeft(part2, speeds[1]);
               speeds[2] = MoveLeft(part3, speeds[2]);
           }
       }
	}

	private bool movingLeft = true;

	/// <summary>
	/// Tests the position from before this frame's step, so a part is wrapped on the frame after it
	/// crosses leftBound; the new y comes from Random.Range(downBound, upBound).
	/// </summary>
	float MoveLeft(Transform tr, float speed)
	{
		Vector3 tmpPos = tr.localPosition;
		tmpPos.x -= speed * Time.deltaTime;
		if( tr.localPosition.x < leftBound )
		{
			tmpPos.x = rightBound;
			float tmpY = Random.Range(downBound, upBound);
			tmpPos.y = tmpY;
		}
		tr.localPosition = tmpPos;
		return speed;
	}

	/// <summary>
	/// Mirror of MoveLeft that also picks a new speed between speedMin and speedMax on each wrap.
	/// </summary>
	float MoveRight(Transform tr, float speed)
	{
		Vector3 tmpPos = tr.localPosition;
		tmpPos.x += speed * Time.deltaTime;
		if( tr.localPosition.x > rightBound )
		{
			tmpPos.x = leftBound;
			float tmpY = Random.Range(downBound, upBound);
			tmpPos.y = tmpY;
			speed = Random.Range(speedMin, speedMax);
		}
		tr.localPosition = tmpPos;
		return speed;
	}
}
