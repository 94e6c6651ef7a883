/*
 * Simulates one plant growing in a pot. Each UpdateProgress tick spends water, advances growth by
 * the pot's grow boost, updates yield and quality, advances mold and two kinds of mite infection,
 * then raises OnWeedDataChanged. An infection is tracked by its key in activeInfections and by its
 * onset field (mite, mite2 or mold), where -1 switches that kind off; starting one kind sets the
 * other two onsets to -1, and curing sets its own. An infection left running long enough calls
 * TryInfect, which may seed the same kind into nearby plants through OnInfect. Indicators,
 * particles and the manager events OnDry, OnHarvest, OnMites, OnMites2 and OnMold follow these
 * changes.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.Shared.Utility;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using DarkTonic.MasterAudio;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class WeedObject : BaseObject<WeedData>
    {
        /// <summary>
        /// The type of each is the key under which AddMites, AddMites2 or AddMold store the
        /// infection in activeInfections, and cures look the entry up by the same type.
        /// </summary>
        public Value miteValue;
        public Value miteValue2;
        public Value moldValue;
        /// <summary>
        /// Spawned once when the plant becomes ready, if the quality setting is above 0; infections
        /// hide it, and cures show and replay it.
        /// </summary>
        [HideInInspector]
        public ParticleSystem readyParticles;
        /// <summary>
        /// Each is non-null while that infection's particles exist, and the Calculate methods test
        /// them so no other kind starts meanwhile; with the quality setting at 0 nothing spawns, so
        /// these tests never block.
        /// </summary>
        private ParticleSystem miteParticles, miteParticles2, moldParticles;
        public GameObject miteIndicator;
        public GameObject miteIndicator2;
        public GameObject moldIndicator;
        public GameObject harvestIndicator;
        public GameObject waterIndicator;
        public Transform plant;
        public Transform indicators;


        // PROPERTIES //

        public PotObject Pot { get { return parentBO as PotObject; } }
        public override string ItemName { get { return base.ItemName + " PLANT"; } }
        /// <summary>
        /// Set by CalculateQuality when quality reaches 0 and by CalculateYield when the second
        /// mite kind empties the yield; WeedObject never clears it.
        /// </summary>
        public bool IsDead { get; set; }
        /// <summary>
        /// Keyed by value type; the growth code tests the Mite, Mite2 and Mold keys, and AddMites,
        /// AddMites2 and AddMold add and remove the entries.
        /// </summary>
        public Dictionary<Value.Type, BoostData> activeInfections = new Dictionary<Value.Type, BoostData>();


        // VALUES //

        private float finalYield = 1000; //keeps in mind the boost values
        /// <summary>
        /// finalYield is the full-size yield used to scale the plant. boostedTime is the growth
        /// credited by the last CalculateProgress and is reused as the time step for yield and
        /// quality; it becomes 1 while dry and keeps its last value once growth is complete.
        /// </summary>
        private float boostedTime = 1;

        /// <summary>
        /// isReady latches when growth completes so the ready branch runs once; isDry remembers the
        /// last state so OnDry fires only on a change.
        /// </summary>
        private bool isReady, isDry;
        /// <summary>
        /// Set true in OnInfect whenever another plant seeds an infection here; WeedObject never
        /// clears it.
        /// </summary>
        public bool infectedshit;

        /// <summary>
        /// Takes finalYield from the strain's yield so scaling matches the item rather than the
        /// default of 1000; the parent must already be a PotObject, because RecalculateBoosts is
        /// called on it.
        /// </summary>
        protected override void OnSetup(ItemData data)
        {
            base.OnSetup(data);

            //this ensures growth boost values get applied correctly after loading
            if (data.Item != null)
            {
                finalYield = Data.Item.GetRealValue(Value.Type.Yield);
            }
            Pot.RecalculateBoosts();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Inventory items used on this object are forwarded to the pot as supplements.
            EventHandler.RegisterEvent<InventoryItem>(this.gameObject, "UseInventoryItem", UseInventoryItem);

            // Indicators start at 0.3 scale, and UpdateProgress lets them follow the plant once it
            // is larger.
            indicators.localScale = Vector3.one * 0.3f;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventHandler.UnregisterEvent<InventoryItem>(this.gameObject, "UseInventoryItem", UseInventoryItem);
        }

        // FUNCTIONS //

        public void OnDataChanged()
        {
            EventHandler.ExecuteEvent(this.gameObject, "OnWeedDataChanged", this);
        }
        private void OnWeedChanged() { }

        /// <summary>
        /// Gives these values for display and for the water checks used throughout; any other type
        /// returns 0, and quality is reported on a 0..100 scale.
        /// </summary>
        public float GetValues(Value.Type valueType)
        {
            switch (valueType)
            {
                // Water comes from the pot's grow setup while that has water, otherwise from the
                // plant's own waterRemaining, so every dry check here passes while the setup holds
                // water, even when waterRemaining is 0 or below.
                case Value.Type.WaterRemaining: if (Pot != null && Pot.GrowSetup != null && Pot.GrowSetup.WaterRemaining > 0) { return Pot.GrowSetup.WaterRemaining; } else { return Data.waterRemaining; }
                case Value.Type.GrowTime: return Data.growProgress;
                case Value.Type.Quality: return Data.quality * 100; // change like in pot
                case Value.Type.Yield: return Data.growYield;
            }

            return 0;
        }

        public void UpdateProgress(float timePassed)
        {
            // While Progress is below 1, water, progress and supplement timers advance, and the
            // plant tweens to its new scale over the tick's length; the first tick at or past full
            // progress runs the ready branch instead.
            if (Data.Progress < 1)
            {
                CalculateWater(timePassed);
                CalculateProgress(timePassed);
                Pot.ReduceSupplementTimes(timePassed);

                // For example, growYield 300 with finalYield 1000 tweens linearly to 0.3; the
                // clamp keeps the scale within 0..1 if yield overshoots.
                plant.DOScale(Vector3.one * Mathf.Clamp(Data.growYield / finalYield, 0, 1), timePassed).SetEase(Ease.Linear);

                // Indicators copy the plant scale only above 0.3, so they never shrink below the
                // 0.3 set in OnEnable.
                if (plant.localScale.y > 0.3f)
                {
                    indicators.localScale = plant.localScale;
                }

            }
            else if (!isReady)
            {
                // Latching here limits the OnHarvest event, the ready particles and OnPlantReady
                // to one time for as long as isReady stays set.
                isReady = true;

                plant.DOScale(Vector3.one * Mathf.Clamp(Data.growYield / finalYield, 0, 1), timePassed).SetEase(Ease.Linear);

                EventHandler.ExecuteEvent(this.Manager.gameObject, "OnHarvest", this, true);
                // Ready particles spawn only when the quality setting is above 0, shaped to a
                // MeshRenderer found on this object or its children.
                if (Singleton<GameSettingManager>.Instance.Quality > 0)
                {
                    GameObject go = Singleton<ParticleManager>.Instance.Spawn("HarvestReady", this.transform.position).gameObject;
                    readyParticles = go.GetComponent<ParticleSystem>();
                    ParticleSystem.ShapeModule shape = readyParticles.shape;
                    shape.meshRenderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
                    readyParticles.Play();
                }

                // An active infection keeps its own indicator and hides the ready particles;
                // without one, every other indicator is cleared and the harvest indicator is
                // shown.
                if (activeInfections.ContainsKey(Value.Type.Mold) || activeInfections.ContainsKey(Value.Type.Mite) || activeInfections.ContainsKey(Value.Type.Mite2))
                {
                    if (readyParticles != null)
                    {
                        readyParticles.gameObject.SetActive(false);
                    }
                }
                else
                {
                    moldIndicator.SetActive(false);
                    miteIndicator.SetActive(false);
                    miteIndicator2.SetActive(false);
                    harvestIndicator.SetActive(true);
                    waterIndicator.SetActive(false);
                }

                EventHandler.ExecuteEvent(plant.gameObject, "OnPlantReady", this);
            }

            // Yield, quality and infections update every tick, even after the plant is ready;
            // yield and quality use boostedTime, while infections use the raw timePassed.
            CalculateYield(boostedTime);
            CalculateQuality(boostedTime);
            CalculateMold(timePassed);
            CalculateMites(timePassed);
            CalculateMites2(timePassed);

            OnDataChanged();
        }
        /// <summary>
        /// Spends water and keeps the water indicator and the dry state in step; the pot's quality
        /// reduction applies only while water remains.
        /// </summary>
        private void CalculateWater(float time)
        {
            if (GetValues(Value.Type.WaterRemaining) > 0)
            {
                // Only the plant's own water is spent, even when the setup's water passed the
                // check, so waterRemaining can drop below 0 until the dry branch resets it.
                Data.waterRemaining -= time;

                Pot.ReduceQuality(time);

                if (waterIndicator.activeSelf) { waterIndicator.SetActive(false); } //hide requires water

                if (isDry)
                {
                    isDry = false;//plant is not dry
                    EventHandler.ExecuteEvent(this.Manager.gameObject, "OnDry", this, false);
                }
            }
            else
            {
                // Clamps a value that the last watered tick pushed below zero.
                Data.waterRemaining = 0;

                //there is no water so show requires water if nothing more important is being shown
                if (waterIndicator.activeSelf == false && moldIndicator.activeSelf == false && miteIndicator.activeSelf == false) { waterIndicator.SetActive(true); }

                // OnDry true fires once per dry spell, and the watered branch sends false when
                // water returns.
                if (isDry == false)
                {
                    isDry = true;
                    //inform manager
                    EventHandler.ExecuteEvent(this.Manager.gameObject, "OnDry", this, true);
                }
            }
        }
        private void CalculateProgress(float time)
        {
            if (GetValues(Value.Type.WaterRemaining) > 0)
            {
                // BoostGrow is a percentage on top of real time: with time 2 and BoostGrow 50,
                // boostedTime = 2 + 2 × 50 × 0.01 = 3. While dry, no progress is made and
                // boostedTime resets to 1.
                boostedTime = time + ((time * Pot.GetBoostValue(Value.Type.BoostGrow)) * 0.01f);

                Data.growProgress += boostedTime;
            }
            else { boostedTime = 1; }       
        }
        private void CalculateQuality(float time)
        {
            // Quality at or below 0 kills the plant, and the clamp lifts a negative value back to
            // 0; a drop to 0 during this call is only caught on the next one.
            if (Data.quality <= 0)
            {
                Data.quality = Mathf.Clamp(Data.quality, 0, 1);
                IsDead = true;
            }
            else
            {
                // Mold drains 0.2 of full quality per growTime whether watered or not: with
                // growTime 100, a step of 5 removes 0.01.
                if (activeInfections.ContainsKey(Value.Type.Mold))
                {
                    Data.quality -= (time * 0.2f) / (Data.growTime);
                    Data.quality = Mathf.Clamp(Data.quality, 0, 1);
                }

                // While watered and growing, a busted pot drains 0.15 per growTime, and
                // BoostQuality adds its percentage back: BoostQuality 30, step 10 and growTime 100
                // add 0.03.
                if (GetValues(Value.Type.WaterRemaining) > 0)
                {
                    if (Data.Progress < 1)
                    {
                        if (Pot.IsBusted)
                        {
                            Data.quality -= (time * 0.15f) / (Data.growTime);
                        }

                        float boostValue = Pot.GetBoostValue(Value.Type.BoostQuality) * 0.01f;

                        Data.quality += (time * boostValue) / (Data.growTime);
                    }

                    Data.quality = Mathf.Clamp(Data.quality, 0, 1);
                }
            }
        }

        private void CalculateYield(float time)
        {
            // A dead plant's yield no longer changes.
            if (IsDead) { return; }

            float miteValue = 0;

            // First mite kind: while its progress past onset stays under a quarter of growTime,
            // the growth factor drops by 0.3 (mite 40, miteProgress 60 and growTime 100 give 0.2);
            // beyond that, yield stops growing.
            if (activeInfections.ContainsKey(Value.Type.Mite))
            {
                float miteProgress = (Data.miteProgress - Data.mite) / (Data.growTime);

                if (miteProgress < 0.25f)//if less that max infection value
                {
                    miteValue = -0.3f;
                }
                else
                {
                    return;//do nothing but don't die
                }
            }

            // The second mite kind always stops yield growth; once it is more than a quarter of
            // growTime past onset, yield shrinks by a quarter of the strain yield per growTime,
            // and the plant dies when yield reaches 0.
            if (activeInfections.ContainsKey(Value.Type.Mite2))
            {
                float miteProgress = (Data.miteProgress2 - Data.mite2) / (Data.growTime);

                if (miteProgress > 0.25f)
                {
                    if (Data.growYield > 0)
                    {
                        Data.growYield -= (time * Data.GetItem<StrainItem>().GetValue(Value.Type.Yield).value * 0.25f) / (Data.growTime);
                    }
                    else
                    {
                        IsDead = true;
                    }
                }
                return;
            }

            // Growth per step is strain yield × (1 + BoostYield% + mite cut) × time / growTime;
            // for example, 400 × 1.25 × 5 / 100 = 25 with BoostYield 25, no mites and growTime
            // 100.
            if (GetValues(Value.Type.WaterRemaining) > 0)
            {
                if (Data.Progress < 1)
                {
                    float value = 1 + (Pot.GetBoostValue(Value.Type.BoostYield) * 0.01f) + miteValue; //this should increase by values depending on substance
                    Data.growYield += (time * Data.GetItem<StrainItem>().GetValue(Value.Type.Yield).value * value) / (Data.growTime);
                }
            }
        }

        /// <summary>
        /// mite holds the onset point in tick time, and miteProgress is the running count compared
        /// with it; -1 disables this kind.
        /// </summary>
        private void CalculateMites(float time)
        {
            if (Data.mite != -1)// grown with mites boost
            {
                if (activeInfections.ContainsKey(Value.Type.Mite))//infection is active
                {
                    // Once progress passes half a growTime beyond onset, spreading is tried;
                    // TryInfect sets infected, so this happens once while that stays set.
                    Data.miteProgress += time;
                    if (!Data.infected) // joke values so it's not too common
                    {
                        if ((Data.miteProgress - Data.mite) / (Data.growTime) > 0.5f)
                        {
                            TryInfect(Value.Type.Mite);
                        }
                    }
                }
                else//there is currently no infection 
                {
                    // Another kind's live particles postpone this one.
                    if (moldParticles != null) { return; }
                    if (miteParticles2 != null) { return; }

                    if (GetValues(Value.Type.WaterRemaining) <= 0)// wait until it's watered
                    {
                        return;
                    }

                    // PreventMites acts as a percent block: at 100 or more the counter stops.
                    // Otherwise, once past onset, each tick rolls 0..99 and infects when the roll
                    // exceeds it, so PreventMites 30 infects on 69 of 100 rolls.
                    if (Pot.GetBoostValue(Value.Type.PreventMites) < 100)
                    {
                        Data.miteProgress += time;

                        if (Data.miteProgress > Data.mite)
                        {
                            int chance = UnityEngine.Random.Range(0, 100);
                            if (chance > Pot.GetBoostValue(Value.Type.PreventMites))
                            {
                                AddMites(true);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as CalculateMites for the second kind, but spreading starts a quarter of
        /// growTime past onset.
        /// </summary>
        private void CalculateMites2(float time)
        {
            if (Data.mite2 != -1)// grown with mites boost
            {
                if (activeInfections.ContainsKey(Value.Type.Mite2))//infection is active
                {
                    Data.miteProgress2 += time;
                    if (!Data.infected) // joke values so it's not too common
                    {
                        float miteProgress = (Data.miteProgress2 - Data.mite2) / (Data.growTime);

                        if (miteProgress > 0.25f)
                        {
                            TryInfect(Value.Type.Mite2);
                        }
                    }
                }
                else//there is currently no infection 
                {
                    if (moldParticles != null) { return; }
                    if (miteParticles != null) { return; }

                    if (GetValues(Value.Type.WaterRemaining) <= 0)// wait until it's watered
                    {
                        return;
                    }

                    // There is no chance roll here: below 100, PreventMites2 only lets the counter
                    // run, and passing onset always infects.
                    if (Pot.GetBoostValue(Value.Type.PreventMites2) < 100)
                    {
                        Data.miteProgress2 += time;

                        if (Data.miteProgress2 > Data.mite2)
                        {
                            AddMites2(true);
                        }
                    }
                }
            }
        }

        private void CalculateMold(float time)
        {
            if (Data.mold != -1)// grown with mold boost
            {
                if (activeInfections.ContainsKey(Value.Type.Mold))//infection is active
                {
                    Data.moldProgress += time;
                    if (!Data.infected) // joke values so it's not too common
                    {
                        // Spreads a quarter of growTime past onset, as the second mite kind does.
                        if ((Data.moldProgress - Data.mold) / (Data.growTime) > 0.25f)
                        {
                            TryInfect(Value.Type.Mold);
                        }
                    }
                }
                else//there is currently no infection 
                {
                    if (miteParticles != null) { return; }
                    if (miteParticles2 != null) { return; }

                    if (GetValues(Value.Type.WaterRemaining) <= 0)// wait until it's watered
                    {
                        return;
                    }

                    // Uses the same percent roll as the first mite kind, with PreventMold.
                    if (Pot.GetBoostValue(Value.Type.PreventMold) < 100)
                    {
                        Data.moldProgress += time;

                        if (Data.moldProgress > Data.mold)
                        {
                            int chance = UnityEngine.Random.Range(0, 100);
                            if (chance > Pot.GetBoostValue(Value.Type.PreventMold))
                            {
                                AddMold(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// isGet true starts the first mite infection and false cures it; both paths then send
        /// OnMites with isGet and set the mite indicator to match.
        /// </summary>
        public void AddMites(bool isGet)
        {
            if (isGet)
            {
                // Re-adding keeps the existing entry; displayNameOnly makes
                // BoostData.UpdateTimeRemaining leave its timeReamining untouched.
                if (!activeInfections.ContainsKey(miteValue.type))
                {
                    BoostData md = new BoostData()
                    {
                        valueType = miteValue,
                        boostAmount = 100,
                        timeReamining = 66666666,
                        displayNameOnly = true
                    };

                    activeInfections.Add(miteValue.type, md);
                }

                if (Singleton<GameSettingManager>.Instance.Quality > 0)
                {
                    // Earlier particles are despawned first, so repeated calls leave a single
                    // emitter.
                    if (miteParticles != null)
                    {
                        Singleton<ParticleManager>.Instance.Despawn(miteParticles.transform);
                    }
                    GameObject go = Singleton<ParticleManager>.Instance.Spawn("Mites", this.transform.position).gameObject;
                    miteParticles = go.GetComponent<ParticleSystem>();
                    ParticleSystem.ShapeModule shape = miteParticles.shape;
                    shape.meshRenderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
                    miteParticles.Play();

                    if (readyParticles != null)
                    {
                        readyParticles.gameObject.SetActive(false);
                    }
                }

                waterIndicator.SetActive(false);
                harvestIndicator.SetActive(false);

                // Starting this kind switches the other two off by setting their onsets to -1.
                Data.mite2 = -1;
                Data.mold = -1;
            }
            else
            {
                // Onset -1 keeps this kind from returning until OnInfect sets it again.
                Data.mite = -1;

                if (activeInfections.ContainsKey(miteValue.type))
                {
                    activeInfections.Remove(miteValue.type);
                }

                if (Singleton<GameSettingManager>.Instance.Quality > 0)
                {
                    if (miteParticles != null)
                    {
                        miteParticles.Stop();
                        ParticleSystem fading = miteParticles;
                        // The 10-second delay lets the stopped particles fade; a particle set again
                        // meanwhile is kept.
                        SchedulerBase.Schedule(10, delegate ()
                        {
                            if (miteParticles != fading) { return; }
                            Singleton<ParticleManager>.Instance.Despawn(miteParticles.transform);
                            miteParticles = null;
                        });
                    }

                    if (readyParticles != null)
                    {
                        readyParticles.gameObject.SetActive(true);
                        readyParticles.Play();
                    }
                }

                // The harvest indicator comes back only if the plant was already ready.
                if (isReady)
                {
                    harvestIndicator.SetActive(true);
                }
            }

            EventHandler.ExecuteEvent(this.Manager.gameObject, "OnMites", this, isGet);
            miteIndicator.SetActive(isGet);
        }
        /// <summary>
        /// Mirrors AddMites for the second mite kind, with its own particles, indicator and
        /// OnMites2 event.
        /// </summary>
        public void AddMites2(bool isGet)
        {
            if (isGet)
            {
                if (!activeInfections.ContainsKey(miteValue2.type))
                {
                    BoostData md = new BoostData()
                    {
                        valueType = miteValue2,
                        boostAmount = 100,
                        timeReamining = 66666666,
                        displayNameOnly = true
                    };

                    activeInfections.Add(miteValue2.type, md);
                }

                if (Singleton<GameSettingManager>.Instance.Quality > 0)
                {
                    if (miteParticles2 != null)
                    {
                        Singleton<ParticleManager>.Instance.Despawn(miteParticles2.transform);
                    }
                    GameObject go = Singleton<ParticleManager>.Instance.Spawn("Mites2", this.transform.position).gameObject;
                    miteParticles2 = go.GetComponent<ParticleSystem>();
                    ParticleSystem.ShapeModule shape = miteParticles2.shape;
                    shape.meshRenderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
                    miteParticles2.Play();

                    if (readyParticles != null)
                    {
                        readyParticles.gameObject.SetActive(false);
                    }
                }

                waterIndicator.SetActive(false);
                harvestIndicator.SetActive(false);
                Data.mite = -1;
                Data.mold = -1;
            }
            else
            {
                Data.mite2 = -1;

                if (activeInfections.ContainsKey(miteValue2.type))
                {
                    activeInfections.Remove(miteValue2.type);
                }

                if (Singleton<GameSettingManager>.Instance.Quality > 0)
                {
                    if (miteParticles2 != null)
                    {
                        miteParticles2.Stop();
                        ParticleSystem fading = miteParticles2;
                        SchedulerBase.Schedule(10, delegate ()
                        {
                            if (miteParticles2 != fading) { return; }
                            Singleton<ParticleManager>.Instance.Despawn(miteParticles2.transform);
                            miteParticles2 = null;
                        });
                    }

                    if (readyParticles != null)
                    {
                        readyParticles.gameObject.SetActive(true);
                        readyParticles.Play();
                    }
                }

                if (isReady)
                {
                    harvestIndicator.SetActive(true);
                }

            }

            EventHandler.ExecuteEvent(this.Manager.gameObject, "OnMites2", this, isGet);
            miteIndicator2.SetActive(isGet);
        }

        /// <summary>
        /// Works like AddMites for mold, but catching it costs 0.25 quality at once and curing
        /// gives that back.
        /// </summary>
        public void AddMold(bool isGet)
        {
            if (isGet)
            {
                // Not clamped here: quality 0.2 becomes -0.05, which CalculateQuality treats as
                // dead on its next call.
                Data.quality -= 0.25f;

                if (!activeInfections.ContainsKey(moldValue.type))
                {
                    BoostData md = new BoostData()
                    {
                        valueType = moldValue,
                        boostAmount = 100,
                        timeReamining = 66666666,
                        displayNameOnly = true
                    };

                    activeInfections.Add(moldValue.type, md);
                }

                if (Singleton<GameSettingManager>.Instance.Quality > 0)
                {
                    if (moldParticles != null)
                    {
                        Singleton<ParticleManager>.Instance.Despawn(moldParticles.transform);
                    }
                    GameObject go = Singleton<ParticleManager>.Instance.Spawn("Mold", this.transform.position).gameObject;
                    moldParticles = go.GetComponent<ParticleSystem>();
                    ParticleSystem.ShapeModule shape = moldParticles.shape;
                    shape.meshRenderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
                    moldParticles.Play();

                    if (readyParticles != null)
                    {
                        readyParticles.gameObject.SetActive(false);
                    }
                }

                waterIndicator.SetActive(false);
                harvestIndicator.SetActive(false);
                Data.mite2 = -1;
                Data.mite = -1;

            }
            else
            {

                // Also unclamped; the next watered tick clamps the result to at most 1.
                Data.quality += 0.25f;

                Data.mold = -1;
                if (activeInfections.ContainsKey(moldValue.type))
                {
                    activeInfections.Remove(moldValue.type);
                }

                if (Singleton<GameSettingManager>.Instance.Quality > 0)
                {
                    if (moldParticles != null)
                    {
                        moldParticles.Stop();
                        ParticleSystem fading = moldParticles;
                        SchedulerBase.Schedule(10, delegate ()
                        {
                            if (moldParticles != fading) { return; }
                            Singleton<ParticleManager>.Instance.Despawn(moldParticles.transform);
                            moldParticles = null;
                        });
                    }

                    if (readyParticles != null)
                    {
                        readyParticles.gameObject.SetActive(true);
                        readyParticles.Play();
                    }
                }

                if (isReady)
                {
                    harvestIndicator.SetActive(true);
                }

            }
            moldIndicator.SetActive(isGet);
            EventHandler.ExecuteEvent(this.Manager.gameObject, "OnMold", this, isGet);
        }

        /// <summary>
        /// A plant can catch a spread infection only if neither mite onset is set, it has no mold
        /// particles, it has not spread an infection itself, and it is at least a quarter grown.
        /// </summary>
        public bool CanInfect()
        {
            if (Data.mite != -1 || Data.mite2 != -1 || moldParticles != null || Data.infected || Data.Progress < 0.25f)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chance falls linearly with distance between transforms: 75% at 0, 37.5% at 1 and none
        /// from 2 onward. Because infected is set before the scan, this plant's own collider fails
        /// CanInfect.
        /// </summary>
        private void TryInfect(Value.Type infectType)
        {
            if (Data.infected) { return; } // don't try to infect from this plant again, wait till it's good..

            float radius = 2;

            Data.infected = true;

            Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
            int i = 0;
            while (i < hitColliders.Length)
            {

                WeedObject weed = hitColliders[i].gameObject.GetCachedComponent<WeedObject>();

                if (weed != null)
                {
                    if (weed.CanInfect())
                    {
                        float diff = Vector3.Distance(transform.position, weed.transform.position);
                        float scaleDiff = 1 - (diff / radius);

                        float chance = 75 * scaleDiff;

                        if (UnityEngine.Random.Range(0f, 100f) < chance)
                        {
                            weed.OnInfect(infectType);
                        }
                    }
                }

                i++;
            }
        }

        /// <summary>
        /// Seeds an infection rather than starting it: onset becomes the current growProgress, and
        /// the counter starts 5 to 19 behind. For example, growProgress 50 and a roll of 12 give
        /// onset 50 and counter 38, so the Calculate method starts the infection after 12 more
        /// units of watered tick time.
        /// </summary>
        public void OnInfect(Value.Type infectType)
        {
            infectedshit = true;
            switch (infectType)
            {
                case Value.Type.Mite:
                    Data.mite = Data.growProgress;
                    Data.miteProgress = Data.growProgress - UnityEngine.Random.Range(5, 20);
                    
                    break;
                case Value.Type.Mite2:
                    Data.mite2 = Data.growProgress;
                    Data.miteProgress2 = Data.growProgress - UnityEngine.Random.Range(5, 20);

                    
                    break;
                case Value.Type.Mold:
                    Data.mold = Data.growProgress;
                    Data.moldProgress = Data.growProgress - UnityEngine.Random.Range(5, 20);

                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Highlights the pot when there is one, otherwise the plant itself.
        /// </summary>
        protected override Transform HighlightTarget { get => Pot != null ? Pot.transform : transform; }
        public override void Interact(GameObject character)
        {
            base.Interact(character);

            MasterAudio.PlaySound3DAtTransformAndForget("weedInteract", this.transform);
        }

        /// <summary>
        /// Refills the plant's own water to the pot's capacity plus 0.4. Without a pot the amount
        /// stays as it is, but listeners are still notified and effects can still play, after the
        /// delay when one is given.
        /// </summary>
        public void AddWater(bool showFX = false, float delay = 0)
        {
            if (Pot != null)
            {
                Data.waterRemaining = Pot.WaterCapacity + 0.4f;
            }
            OnDataChanged();

            if (showFX)
            {
                if (delay > 0)
                {
                    SchedulerBase.Schedule(delay, delegate () { ShowWaterFX(); });
                }
                else
                {
                    ShowWaterFX();
                }
            }
        }
        private void ShowWaterFX()
        {
            Singleton<ParticleManager>.Instance.Spawn("Water", this.transform.position + (Vector3.up * 1f), 3);

            MasterAudio.PlaySound3DAtTransformAndForget("weedWater", this.transform);
        }

        /// <summary>
        /// Items used on the plant are passed to the pot's AddSupplement.
        /// </summary>
        private void UseInventoryItem(InventoryItem item)
        {
            Pot.AddSupplement(item);
        }

        /// <summary>
        /// Cures each active infection for which the supplement's item has a positive cure value,
        /// so one item can cure several kinds; the item is cast to ShopItem.
        /// </summary>
        public void AddSupplement(SupplementData supplementData)
        {

            //CHECK FOR MITE CURE
            if ((supplementData.Item as ShopItem).GetRealValue(Value.Type.CureMites) > 0)
            {
                if (activeInfections.ContainsKey(miteValue.type))
                {
                    AddMites(false);
                }
            }
            if ((supplementData.Item as ShopItem).GetRealValue(Value.Type.CureMites2) > 0)
            {
                if (activeInfections.ContainsKey(miteValue2.type))
                {
                    AddMites2(false);
                }
            }
            if ((supplementData.Item as ShopItem).GetRealValue(Value.Type.CureMold) > 0)
            {
                if (activeInfections.ContainsKey(moldValue.type))
                {
                    AddMold(false);
                }
            }
        }

        // Harvesting

        public bool Harvest(bool discard = false)
        {
            // Harvesting is handed to the manager, which must be a GrowManager here.
            if ((Manager as GrowManager).HarvestWeed(this, discard))
            {
                return true;
            }

            return false;
        }
       
        protected override void OnRemove()
        {

        }

        /// <summary>
        /// Leaves the manager and despawns every particle system this plant spawned. Clearing the
        /// infection fields also makes any pending 10-second despawn from a cure skip, because the
        /// field no longer matches what it captured.
        /// </summary>
        public override void OnDespawned()
        {
            Manager.RemoveObject(this);

            if (readyParticles != null)
            {
                Singleton<ParticleManager>.Instance.Despawn(readyParticles.transform);
            }
            if (miteParticles != null)
            {
                Singleton<ParticleManager>.Instance.Despawn(miteParticles.transform);
                miteParticles = null;
            }
            if (miteParticles2 != null)
            {
                Singleton<ParticleManager>.Instance.Despawn(miteParticles2.transform);
                miteParticles2 = null;
            }
            if (moldParticles != null)
            {
                Singleton<ParticleManager>.Instance.Despawn(moldParticles.transform);
                moldParticles = null;
            }

            base.OnDespawned();
        }
    }
}
