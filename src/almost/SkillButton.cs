/*
 * One pip in a skill's level row: unlocked pips show the skill icon, the next pip shows an upgrade
 * marker when points are available, and locked pips show neither.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class SkillButton : MonoBehaviour
    {
        public Image icon;
        public GameObject upgrade;

        State state;
        SkillHolder skillHolder;
        public enum State { Unlocked, Locked, Upgrade }
        public void Setup( SkillHolder skillHolder, State state ) {
            this.state = state;
            this.skillHolder = skillHolder;

            icon.sprite = skillHolder.item.Stat.icon;
            icon.gameObject.SetActive( state == State.Unlocked );
            upgrade.SetActive( state == State.Upgrade );

        }

        public void OnClick() {
            // Clicks do nothing unless this pip is in the Upgrade state.
            if ( state == State.Upgrade ) {
                skillHolder.UpgradeSkill();
            }
        }
    }
}
