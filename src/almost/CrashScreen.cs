/*
 * Fakes an out-of-memory crash dialog for an app. Show writes the app's name and a random size
 * into the message and reveals the panel half a second later. A click hides it.
 */
using Opsive.Shared.Game;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class CrashScreen : MonoBehaviour
    {
        public Text crashText;

        public void Show(App app)
        {
            // Integer Random.Range leaves out its upper bound, so the quoted size is 1 to 14 MB.
            crashText.text = "MEMORY ALLOCATION ERROR 02X02F57S420: \n\nThe application " + app.appName + " requires an additional " + Random.Range(1, 15).ToString() + " MB of RAM to run! \n\nGet a better PC foo!";
            SchedulerBase.Schedule(0.5F, () => gameObject.SetActive(true));
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnClick()
        {
            Hide();
        }
    }
}
