using UnityEngine;
using Rewired;


namespace almost
{
    /// <summary>
    /// Each physics step, sends player 0's Rewired axes to the IDriveableController on this object.
    /// Driveable disables it when no one rides.
    /// </summary>
    public class DriveableUserControl : MonoBehaviour
    {
        private IDriveableController m_Driveable; // the car controller we want to use
        private Player input;

        private void Awake()
        {
            // get the car controller
            m_Driveable = GetComponent<IDriveableController>();
            input = ReInput.players.GetPlayer(0);

        }


        private void FixedUpdate()
        {
            // pass the input to the car!
            float h = input.GetAxis("Horizontal");
            float v = input.GetAxis("Vertical");
            float j = input.GetAxis("Jump");

            m_Driveable.Move(h, v,v,j);
        }
    }
}
