/*
 * A December-style spawner that activates treeParent before the base StartEvent runs and otherwise
 * defers to TimedSpawner for finishing and saving objects. It uses the same month and day window,
 * Level above 4 and nonzero Difficulty check as the other seasonal spawners.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine;


namespace almost
{
    public class TreeSpawner : TimedSpawner
    {
        public GameObject treeParent;
        public override bool CanActivate
        {
            get
            {
                if (System.DateTime.Now.Month == 12)
                {
                    if (System.DateTime.Now.Day >= 14)
                    {
                        if (System.DateTime.Now.Day <= 31 && Singleton<Main>.Instance.Level > 4)
                        {
                            return (int)Singleton<GameSettingManager>.Instance.Difficulty > 0;
                        }
                    }
                }

                return false;
            }
        }

        public override void OnObjectDone(SpawnedObjectBase sob)
        {
            base.OnObjectDone(sob);
        }

        protected override void StartEvent()
        {
            // Activated first so that the base start runs with the tree objects already in the
            // scene.
            treeParent.SetActive(true);
            base.StartEvent();
        }

        protected override void OnSave()
        {
            base.OnSave();

        }

    }
}
