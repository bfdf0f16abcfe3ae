using UnityEngine;
using System.Collections;

public abstract class MovingObject : MonoBehaviour
{   
    [Header("Navigation")]
    public float moveTime = 0.1f;
    public LayerMask blockingLayer;                 //Layer on which collision will be checked.
    
    private BoxCollider2D boxCollider;          //The BoxCollider2D component attached to this object.
    private Rigidbody2D rb2D;                           //The Rigidbody2D component attached to this object.
    protected Animator animator;
    private float inverseMoveTime;
    
    //Protected, virtual functions can be overridden by inheriting classes.
    protected virtual void Start ()
    {
        boxCollider = GetComponent <BoxCollider2D> ();
        animator = GetComponent <Animator> ();
        rb2D = GetComponent <Rigidbody2D>();
        inverseMoveTime = 1f / moveTime;
    }
    
    //Move returns true if it is able to move and false if not. 
    //Move takes parameters for x direction, y direction and a RaycastHit2D to check collision.
    protected bool Move (float xDir, float yDir, out RaycastHit2D hit)
    {
        Vector2 start = transform.position;
        Vector2 moveForce = new Vector2(xDir, yDir) * Time.deltaTime * moveTime;
        Vector2 end = start + moveForce;

        boxCollider.enabled = false;
        hit = Physics2D.Linecast(start, end + moveForce * 3f, blockingLayer);
        boxCollider.enabled = true;

        bool hasHitZombie = hit.transform != null && hit.collider.tag == "Zombie";
        bool zombieSolid = hasHitZombie && !hit.collider.isTrigger;
        bool hasHitResourceContainer = hit.transform != null && hit.collider.tag == "ResourceContainer";
        bool containerSolid = hasHitResourceContainer && !hit.collider.isTrigger;

        if (hit.transform == null || (hasHitZombie && !zombieSolid) || (hasHitResourceContainer && !containerSolid))
        {
            rb2D.MovePosition(end);
            return true;
        }
        return false;
    }

    protected IEnumerator SmoothMovement(Vector3 end)
    {
        float sqrRemainingDistance = (transform.position - end).sqrMagnitude;
        while(sqrRemainingDistance > float.Epsilon)
        {
            Vector3 newPosition = Vector3.MoveTowards(rb2D.position, end, inverseMoveTime * Time.deltaTime);
            rb2D.MovePosition(newPosition);
            sqrRemainingDistance = (transform.position - end).sqrMagnitude;
            yield return null;
        }
    }
    
    //The AttemptMove function handles Movement and collision.
    protected virtual void AttemptMove(float xDir, float yDir)
    {
        RaycastHit2D hit;

        bool moved = Move(xDir, yDir, out hit);
        if (hit.transform == null)
            return;
        if (!moved)
            OnCantMove();
    }
    
    //OnCantMove is called if Move was blocked. 
    //Functions that extend MovingObject should handle
    //the consequences of being blocked
    protected abstract void OnCantMove();
}
