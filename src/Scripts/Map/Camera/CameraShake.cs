/*
 * Gives the camera two local-position motions that run on the shared instance. A coroutine picks a
 * new random point inside the Min to Max box at random intervals, and Update eases toward that
 * point with a random divider. ForceShake overrides this drift with a shake that swings between
 * +speed and -speed around the saved position. The shake shrinks by one unit every two timer
 * ticks, then restores the position and lets the drift resume. ForceShake relies on Start having
 * created the timer.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {
    public static CameraShake instance;

    private Vector3 m_currentDestination;
    private float m_currentDivider;
    private bool m_onMove;

    private bool Shaking = false;
    private float shakespeedX = 0;
    private float shakespeedY = 0;
    private float shakedelay = 0;
    private float shakedir = 0;
    private RGTimer shakeDirTimer;

    private Vector3 tempBeforeShake;
    
    public Vector2 Max = Vector2.zero;
    public Vector2 Min = Vector2.zero;
    public float MaxDivider = 4;
    public float MinDivider = 2;
    public float DelayMax = 2;
    public float DelayMin = 1;
    
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Each tick flips the shake side. On the tick back from side 1 to side 0, both speeds drop
        // by one. With speeds of 2, this takes four ticks: the speeds go to 1 and then 0, and the
        // shake ends.
        shakeDirTimer = new RGTimer(shakedelay, delegate
        {
            if (shakedir == 0)
                shakedir = 1;
            else
            {
                shakespeedX--; shakespeedY--;
                shakedir = 0;
            }
        }, true);

        StartCoroutine(NaturalCameraShake());
    }

    void Update () {
        if (BattleManager.IsPaused)
            return;

        if (Shaking)
        {
            // The shake continues while either speed is positive, so unequal speeds keep shaking
            // until the larger one runs out.
            if (shakespeedX > 0  ||  shakespeedY > 0)
            {
                if(shakedir == 0)
                    transform.localPosition = new Vector3(tempBeforeShake.x + shakespeedX, tempBeforeShake.y + shakespeedY, transform.localPosition.z); 
                else if(shakedir == 1)
                    transform.localPosition = new Vector3(tempBeforeShake.x - shakespeedX, tempBeforeShake.y - shakespeedY, transform.localPosition.z);

                shakeDirTimer.Update(Time.deltaTime);
            }
            else
            {
                // The position saved before the shake is restored exactly, dropping any offset
                // from the last swing.
                transform.localPosition = tempBeforeShake;
                Shaking = false;
            }
        }
        else if (m_onMove)
        {
            transform.localPosition += RGMath.Zeno(this.transform.localPosition, m_currentDestination, m_currentDivider) * Time.deltaTime;

            // The distance is measured as a Vector2, so z is ignored when the arrival check is
            // made.
            if (Vector2.Distance(transform.localPosition, m_currentDestination) < 1)
            {
                m_onMove = false;
                
            }
        }
	}

    IEnumerator NaturalCameraShake()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(DelayMin, DelayMax));
            m_onMove = true;
            // Only x and y of Min and Max are used, so the z of each picked point is zero.
            m_currentDestination = RGMath.RandomVector3(new Vector3(Min.x, Min.y), new Vector3(Max.x, Max.y));
            m_currentDivider = Random.Range(MinDivider, MaxDivider);

        }
    }

    public void ForceShake(float speedX = 2, float speedY = 2)
    {
        tempBeforeShake = transform.localPosition;
        shakespeedX = speedX;
        shakespeedY = speedY;
        shakedelay = 0.033f;
        Shaking = true;
        
        // The timer starts with an interval of zero in Start, so its interval is set here, before
        // the timer starts, giving about 30 swings a second.
        shakeDirTimer.TimeInterval = shakedelay;

        // The first swing is applied right away rather than waiting for the next Update.
        transform.localPosition = new Vector3(tempBeforeShake.x + shakespeedX, tempBeforeShake.y + shakespeedY, transform.localPosition.z);
        shakeDirTimer.Start();

    }
}
