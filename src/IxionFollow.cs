/*
 * Moves an Animator-driven character toward TargetObj. Start fills the inherited states table with
 * damped Speed and Direction values and with callbacks tied to animation states. OnCollisionEnter
 * and OnAnimatorMove forward their events to the named "Hit" and "Fix" handlers through Call.
 */
using System;
using UnityEngine;

public class IxionFollow : MecanimBehaviour {
    public Transform TargetObj;

    protected Animator avatar;
    protected CharacterController controller;

    private float SpeedDampTime = 0.25f;
    private float DirectionDampTime = 0.25f;

    void Start() {
        avatar = GetComponent<Animator>();
        controller = GetComponent<CharacterController>();

        // Captured before any Dying callback shrinks the controller, so Reviving can restore the
        // full height.
        var originalHeight = controller.height;

        // Gives each instance a playback speed between 0.6 and 1.4.
        avatar.speed = 1 + UnityEngine.Random.Range(-0.4f, 0.4f);

        // Speed is 1 while the target is more than 7 units away, and 0 otherwise.
        states["Speed"] = () => new FloatDamping {
            value = Vector3.Distance(TargetObj.position, transform.position) > 7 ? 1 : 0,
            damping = SpeedDampTime
        };

        states["Direction"] = () => {
            var facing = avatar.rootRotation * Vector3.forward;
            var toTarget = (TargetObj.position - transform.position).normalized;
            // With the target in front (positive dot), the value is the cross product's y, the
            // sine of the turn angle; behind, it snaps to 1 or -1. Example: facing +z with the
            // target at +x gives dot 0 and cross y 1, so the value is 1.
            return new FloatDamping {
                value = Vector3.Dot(facing, toTarget) > 0 ? Vector3.Cross(facing, toTarget).y : (Vector3.Cross(facing, toTarget).y > 0 ? 1 : -1),
                damping = DirectionDampTime
            };
        };

        // Halfway through Run there is a 20% chance of Jump, else a further 20% chance of Dive
        // (16% overall).
        states["Base Layer.Run"].At(0.5f, () => {
            if (UnityEngine.Random.value > 0.8f) {
                IssueCommand("Jump");
            }
            else if (UnityEngine.Random.value > 0.8f) {
                IssueCommand("Dive");
            }
        });


        // Fix zeroes the height after each root-motion step while in Idle or Run.
        states["Base Layer.Idle", "Base Layer.Run"].FunctionWithParameters<Collision>("Hit", col => { if (col.collider.CompareTag("Weapon")) IssueCommand("Dying"); }).Function("Fix", () => {
            var pos = transform.position;
            pos.y = 0;
            transform.position = pos;
        });

        states["Base Layer.Dying", "Base Layer.Reviving"].FunctionWithParameters<Collision>("Hit", col => { if (col.collider.CompareTag("Weapon")) Debug.LogWarning("Don't hit a bear when he's down!"); });

        // Shrinks the controller to a fifth of its height while dying; Reviving restores it.
        states["Base Layer.Dying"].At(0.3f, () => controller.height = originalHeight / 5f);
        states["Base Layer.Reviving"].At(0.4f, () => controller.height = originalHeight);
    }

    void OnCollisionEnter(Collision collision) {
        Call("Hit", collision);
    }

    void OnAnimatorMove() {
        // Root motion goes through the CharacterController so collisions are respected; rotation
        // is set directly.
        controller.Move(avatar.deltaPosition);
        transform.rotation = avatar.rootRotation;

        Call("Fix");
    }
}
