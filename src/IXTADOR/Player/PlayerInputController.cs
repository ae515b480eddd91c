/*
 * Turns a UI joystick's start, move and end callbacks into scaled movement vectors for one
 * movement handler. Init stores the joystick and handler and subscribes the three callbacks, and
 * OnDestroy unsubscribes them. Start and move scale the input per axis, and end sends zero so
 * motion stops. Start and end also set the shared game controller's IsUsingControl flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace IXTADOR.Player
{
    public class PlayerInputController : MonoBehaviour
    {
        public Action<Vector2> OnMove;

        private UIJoystick joystick;
        /// <summary>
        /// Per-axis scale applied to raw joystick input, for example (0.5, -1) becomes (20, -12).
        /// </summary>
        private readonly Vector2 joystickMultiplier = new Vector2(40f, 12f);

        private void OnDestroy()
        {
            // Unsubscribing from the joystick stops it from calling back into this destroyed
            // component.
            joystick.OnJoystickStart -= On_JoystickMoveStart;
            joystick.OnJoystickMove -= On_JoystickMove;
            joystick.OnJoystickEnd -= On_JoystickMoveEnd;
            OnMove = null;
        }

        private void On_JoystickMoveStart(Vector2 moveValue)
        {
            if (OnMove != null) OnMove(new Vector2(moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
            if (GameController.SharedController()) GameController.SharedController().IsUsingControl = true;
        }

        private void On_JoystickMove(Vector2 moveValue)
        {
            if (OnMove != null) OnMove(new Vector2(moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
        }

        private void On_JoystickMoveEnd(Vector2 moveValue)
        {
            // A zero vector, not the last scaled value, so the handler stops moving when the stick
            // is released.
            if (OnMove != null) OnMove(Vector2.zero);
            if (GameController.SharedController()) GameController.SharedController().IsUsingControl = false;
        }

        /// <summary>
        /// Must run before any joystick input arrives, and onMove replaces any earlier handler.
        /// </summary>
        public void Init(UIJoystick joystick, Action<Vector2> onMove)
        {
            this.joystick = joystick;

            OnMove = onMove;

            joystick.OnJoystickStart += On_JoystickMoveStart;
            joystick.OnJoystickMove += On_JoystickMove;
            joystick.OnJoystickEnd += On_JoystickMoveEnd;
        }
    }
}
