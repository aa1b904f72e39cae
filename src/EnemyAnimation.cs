using UnityEngine;

/*
    Component used for animation for Enemy-type blocks.
*/
public class EnemyAnimation : MovementBase
{
    public float rotationSpeed = 50;

    /// <summary>
    /// Spins at rotationSpeed degrees per second about Z, on top of any base path movement.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        gameObject.transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
    }
}
