/*
 * Checks an entered password against the configured one.
 */
using UnityEngine;

namespace almost
{
    public class PasswordChecker : MonoBehaviour
    {
        public string pass;
        public bool UsePass(string password)
        {
            // Empty input always fails, even when no password is configured.
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }
            // With no password configured, any non-empty input is accepted.
            if (string.IsNullOrEmpty(pass))
            {
                return true;
            }
            if (pass == password)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
