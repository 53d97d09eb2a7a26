/*
 * Moves the player along the path at a speed that grows by 0.8 per second, along x when Right is
 * set and along z otherwise. Until Starting is set, the body stays kinematic and pinned at the
 * start point; Reset clears the state and restores the speed and the camera's target.
 */
using UnityEngine;

public class PlayerCtrl : MonoBehaviour
{
    Rigidbody r;
    public CameraSync cs;
    public float MoveSpeed;
    public bool Starting, Right, Dead;

    public float rAS;
    public AudioClip sound;

    void Start()
    {
        r = GetComponent<Rigidbody>();
        Reset();
    }
    public void Reset()
    {
        Starting = false;
        Dead = false;       
        cs.Player = transform;
        MoveSpeed = 250;
    }

    void Update()
    {
        if (Starting)
        {
            // Nothing under a downward sphere cast of radius rAS means the player has left the
            // path, so it dies and the camera stops following.
            if (!Physics.SphereCast(new Ray(transform.position, -Vector3.up), rAS))
            {
                Dead = true;
                cs.Player = null;
            }
            if (!Dead)
            {
                // 250 gives about 4.2 units per second, whatever the frame rate.
                if (Right)
                    r.velocity = Vector3.right * (MoveSpeed / 60);
                else
                    r.velocity = Vector3.forward * (MoveSpeed / 60);
            }
            MoveSpeed += Time.deltaTime * 0.8f;
            r.isKinematic = false;
            if (Input.GetMouseButtonDown(0))
            {
                if (!Dead)
                    AudioSource.PlayClipAtPoint(sound, transform.position, .9f);
                Right = !Right;
         
            }
        }
        else
        {
            r.isKinematic = true;
            transform.position = new Vector3(0, 2.75f, 0);
        }
    }
}
