namespace almost
{
    /// <summary>
    /// What DriveableUserControl steers: steering and acceleration in -1..1, the foot brake and the
    /// hand brake (the jump axis).
    /// </summary>
    public interface IDriveableController
    {
        void Move(float steering, float accel, float footbrake, float handbrake);
    }
}
