// Replacement for the character motor that PlayerFPSScript requires: each physics step it moves
// its CharacterController by inputMoveDirection at a walking speed, falls, and jumps when inputJump
// is set on the ground.
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
    public Vector3 inputMoveDirection;
    public bool inputJump;
    const float walkSpeed = 6, jumpSpeed = 8, gravity = 20;
    float verticalSpeed;

    void FixedUpdate()
    {
        var controller = GetComponent<CharacterController>();
        if (controller.isGrounded) verticalSpeed = inputJump ? jumpSpeed : 0;
        else verticalSpeed -= gravity * Time.deltaTime;
        controller.Move((inputMoveDirection * walkSpeed + Vector3.up * verticalSpeed) * Time.deltaTime);
    }
}
