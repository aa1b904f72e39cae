/*
 * Portal that, on top of MovementBase's per-frame update, spins two rings in opposite directions;
 * PlayerController sends the player to targetPortal.
 */
using UnityEngine;

public class PortalScript : MovementBase {
    public GameObject targetPortal;
    public Transform innerPortal;
    public Transform outerPortal;
    public float rotationSpeed;

    protected override void Update()
    {
        base.Update();

        innerPortal.Rotate(Vector3.forward * (rotationSpeed * Time.deltaTime));
        outerPortal.Rotate(Vector3.forward * (rotationSpeed * -Time.deltaTime));
    }
}
