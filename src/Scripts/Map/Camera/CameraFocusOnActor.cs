/*
 * Moves the camera horizontally toward a target x and eases it there. The target is the followed
 * actor's x plus Delta, or BattleManager's EnemySideStepMin when no actor is set. Other code
 * retargets it through the shared Instance with SetActor, SetDelta and ResetDelta.
 */
using UnityEngine;

public class CameraFocusOnActor : MonoBehaviour {

    public BaseActor Actor;
    [SerializeField]
    private float Delta = 180;
    public float CameraSpeedDivider;
    public float CameraXOffset;
    /// <summary>
    /// Keeps the inspector value of Delta so that ResetDelta can return to it.
    /// </summary>
    private float DefaultDelta;

    private Vector3 destination;
    private bool move;

    public static CameraFocusOnActor Instance;

    void Awake()
    {
        Instance = this;
        DefaultDelta = Delta;
        // Delta is captured first and then replaced, so the camera starts 100 units ahead of the
        // actor, whatever value the inspector holds.
        Delta = 100;
        CameraSpeedDivider = 1;
    }

	// Update is called once per frame
	void Update () {
        if (BattleManager.IsPaused)
            return;

        float dest = BattleManager.Instance.EnemySideStepMin;
        if (Actor != null)
            dest = Actor.Position.x + Delta;
        // Movement starts only when the target is more than 5 units away and stops below 2, so
        // small actor jitter does not restart it. For example, with the actor at 300 and Delta
        // 100, a camera at 396 stays put.
        if (Mathf.Abs(dest - transform.position.x) > 5)
        {
            move = true;
            destination = new Vector3(dest, transform.position.y, transform.position.z);
        }

        if (move)
        {
            this.transform.position += RGMath.Zeno(this.transform.position, destination, CameraSpeedDivider) * Time.deltaTime;

            if (Mathf.Abs(transform.position.x - destination.x) < 2)
            {
                move = false;
            }
        }
	}

    public void SetActor(BaseActor actor, bool forceCamera = false)
    {
        SetActor(actor, Delta, forceCamera);
    }

    public void SetActor(BaseActor actor, float delta, bool forceCamera = false)
    {
        
        // While the current actor is a dead boss, any retarget is ignored unless forceCamera is
        // set. The check matches only the exact Actor type, not subclasses.
        if(Actor != null && !forceCamera &&  Actor.GetType() == typeof(Actor))
        {
            var selectedActor = (Actor)Actor;
            if (selectedActor.BaseStats.isBoss && selectedActor.Health <= 0)
                return;
        }
        
        
        CameraSpeedDivider = 1;
        Actor = actor;
        Delta = delta;
    }

    public void SetDelta(float delta, float cameraSpeedDivider = 1)
    {
        Delta = delta;
        CameraSpeedDivider = cameraSpeedDivider;
    }

    public void ResetDelta(float cameraSpeedDivider = 1)
    {
        // CameraXOffset is added on top of the saved default.
        Delta = DefaultDelta + CameraXOffset;
        CameraSpeedDivider = cameraSpeedDivider;
    }
}
