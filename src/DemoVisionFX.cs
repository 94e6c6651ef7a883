/*
 * Runs a showcase of camera screen effects. On enable it takes the BaseVision components on the
 * first enabled camera, or adds one of each concrete subclass found by reflection, and keeps the
 * supported ones in a list at Amount 0. After a start delay, a coroutine fades out the intro
 * message and shows the first effect. From then on, Update moves between effects on a timer or by
 * key, and the IMGUI bar and menu do the same by button. Every switch goes through ChangeEffect,
 * which sets currentEffect at once and crossfades Amount between the old and new effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.Text.RegularExpressions;
using Nephasto.VisionFXAsset;

public class DemoVisionFX : MonoBehaviour
{
    [SerializeField]
    private bool guiShow = true;
    [SerializeField]
    private float startDelay = 2f;
    [SerializeField]
    private float changeEffectTime = 0.25f;
    [SerializeField]
    private string credits = "";
    [SerializeField]
    private bool showEffectName = false;
    /// <summary>
    /// Seconds each effect stays before the next is shown automatically. A value of 0 means no
    /// automatic advance, unless a music clip is set, in which case OnEnable spreads the clip
    /// length over the effects. Any manual change sets it back to 0, which stops the slideshow.
    /// </summary>
    [SerializeField]
    private float slideEffectTime = 0f;
    [SerializeField]
    private AudioClip musicClip;
    [SerializeField]
    private Text message;

    /// <summary>
    /// Effects the demo cycles through, in the order they were found; currentEffect and
    /// ChangeEffect index into this list.
    /// </summary>
    List<BaseVision> visions = new List<BaseVision>();
    /// <summary>
    /// Index of the effect being shown, or -1 until the first ChangeEffect after the start delay;
    /// Update and OnGUI skip their effect controls while it is -1.
    /// </summary>
    int currentEffect = -1;

    /// <summary>
    /// Seconds the slideshow has spent on the current effect, reset on each automatic advance.
    /// </summary>
    float effectTime = 0;
    /// <summary>
    /// Whether the selected effect's sliders are expanded in the menu; GUI-driven effect changes
    /// close it again.
    /// </summary>
    bool showCustomProperties = false;

    bool menuOpen = false;

    Vector2 scrollPosition = Vector2.zero;

    const float guiMargen = 10f;
    const float guiWidth = 300f;

    const float horizontalWidth = 80f;
    const string guiTab = "   ";

    // Values used for FPS counter
    float updateInterval = 0.5f;
    /// <summary>
    /// Sum of per-frame rates and number of frames in the current window; fps holds the average of
    /// the last finished window.
    /// </summary>
    float accum = 0f;
    int frames = 0;
    float timeleft;
    float fps = 0f;

    /// <summary>
    /// Built lazily in OnGUI, since GUI.skin can only be read inside OnGUI.
    /// </summary>
    GUIStyle effectNameStyle;
    GUIStyle menuStyle;
    GUIStyle boxStyle;
    GUIStyle creditsStyle;

    void OnEnable()
    {
        // Starts the first FPS window.
        timeleft = updateInterval;  

        // Effects are hosted on the first enabled camera found.
        Camera[] cams = FindObjectsOfType<Camera>();

        Camera cam = null;

        for (int i = 0; i < cams.Length; i++)
        {
            if (cams[i].enabled == true)
            {
                cam = cams[i];
                break;
            }
        }

        if (cam != null)
        {
            // Effects already on the camera take precedence: the supported ones are used and the
            // others are switched off so they do not render.
            BaseVision[] existingEffects = cam.gameObject.GetComponents<BaseVision>();

            if (existingEffects.Length>0)
            {
                for (int i = 0; i < existingEffects.Length; i++)
                {
                    if (existingEffects[i].IsSupported())
                    {
                        visions.Add(existingEffects[i]);
                    }
                    else
                    {
                        existingEffects[i].enabled = false;
                    }
                }                
            }
            else
            {
                // With none present, every concrete class deriving from BaseVision in the same
                // assembly is added as a component, and unsupported ones are destroyed again.
                Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(BaseVision));

                var types = assembly.GetTypes();

                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i].IsClass == true && types[i].IsAbstract == false && types[i].IsSubclassOf(typeof(BaseVision)) == true)
                    {
                        BaseVision newEffect = cam.gameObject.AddComponent(types[i]) as BaseVision;

                        if (newEffect.IsSupported())
                        {
                            visions.Add(newEffect);
                        }
                        else
                        {
                            Destroy(newEffect);
                        }
                    }
                }
            }

            // All effects stay enabled at Amount 0, so none is visible until a crossfade raises
            // it.
            for (int i = 0; i < visions.Count; i++)
            {
                visions[i].enabled = true;
                visions[i].Amount = 0f;
            }

            if (musicClip != null)
            {
                AudioSource audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.clip = musicClip;
                audioSource.volume = 0.5f;
                // Music loops only when a slide time was set in the inspector; otherwise it plays
                // once and the slide time is derived from its length.
                audioSource.loop = (slideEffectTime > 0f);
                audioSource.PlayDelayed(startDelay);

                if (slideEffectTime == 0f)
                {
                    // For example, a 120 s clip with 12 effects gives 10 s per effect.
                    slideEffectTime = musicClip.length / visions.Count;
                }
            }

            // Effects begin only after startDelay; see StarDelayCoroutine.
            StartCoroutine(StarDelayCoroutine());
        }
        else
        {
            Debug.LogWarning("No camera found.");
        }
    }

    void Update()
    {
        // FPS Counter
        timeleft -= Time.deltaTime;
        // Adds this frame's rate scaled by timeScale. At a steady 60 fps with timeScale 1, the 0.5
        // s window holds 30 frames summing to 1800, so fps becomes 1800 / 30 = 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            fps = accum / frames;
            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }

        if (Input.GetKeyUp(KeyCode.Tab))
        {
            guiShow = !guiShow;
        }

        // Nothing below runs before the first effect is chosen.
        if (currentEffect != -1)
        {
            // slide effect
            if (slideEffectTime>0f && visions.Count > 0)
            {
                effectTime += Time.deltaTime;

                if (effectTime >= slideEffectTime)
                {
                    // Wraps back to 0 after the last index.
                    ChangeEffect(currentEffect < visions.Count-1 ? currentEffect+1 : 0);

                    effectTime = 0;
                }
            }

            // Skip effect
            if(Input.GetKeyUp(KeyCode.KeypadPlus) ||  Input.GetKeyUp(KeyCode.KeypadMinus) || Input.GetKeyUp(KeyCode.PageUp) || Input.GetKeyUp(KeyCode.PageDown))
            {
                // Any manual step stops the slideshow.
                slideEffectTime = 0f;

                if (Input.GetKeyUp(KeyCode.KeypadPlus) || Input.GetKeyUp(KeyCode.PageDown))
                {
                    ChangeEffect(currentEffect < visions.Count-1 ? currentEffect+1 : 0);
                }

                if (Input.GetKeyUp(KeyCode.KeypadMinus) || Input.GetKeyUp(KeyCode.PageUp))
                {
                    // Wraps from 0 to the last index.
                    ChangeEffect(currentEffect > 0 ? currentEffect-1 : visions.Count -1);
                }
            }
        }
    }

    void OnGUI()
    {
        // Nothing is drawn without effects.
        if (visions.Count==0) { return; }

        if (effectNameStyle == null)
        {
            // Center Label
            effectNameStyle = new GUIStyle(GUI.skin.textArea);
            effectNameStyle.normal.background = MakeTex(2, 2, new Color(0.25f, 0.25f, 0.25f, 0.6f));
            effectNameStyle.alignment = TextAnchor.MiddleCenter;
            effectNameStyle.fontSize = 22;
        }

        if (boxStyle == null)
        {
            boxStyle = new GUIStyle(GUI.skin.box);
            boxStyle.normal.background = MakeTex(2, 2, new Color(0.3f, 0.3f, 0.3f, 0.6f));
        }

        if (menuStyle == null)
        {
            menuStyle = new GUIStyle(GUI.skin.textArea);
            menuStyle.normal.background = MakeTex(2, 2, new Color(0.3f, 0.3f, 0.3f, 0.6f));
            menuStyle.alignment = TextAnchor.MiddleCenter;
            menuStyle.fontSize = 22;
        }

        if (creditsStyle == null)
        {
            creditsStyle = new GUIStyle(GUI.skin.label);
            creditsStyle.wordWrap = true;
        }

        // With the bar hidden, only a centred name label is shown.
        if (showEffectName == true && guiShow == false && currentEffect != -1)
        {
            string name = EffectName(visions[currentEffect].GetType().ToString());

            GUILayout.Space(guiMargen);
            GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
            GUILayout.FlexibleSpace();
            GUILayout.Label(name.ToUpper(), effectNameStyle);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        // Full-height column holding the top bar and the menu box below it.
        GUILayout.BeginVertical(GUILayout.Height(Screen.height));

        if (guiShow == true && currentEffect != -1)
        {
            GUILayout.BeginHorizontal(boxStyle, GUILayout.Width(Screen.width));
            GUILayout.Space(guiMargen);

            // Menu
            if (GUILayout.Button("MENU", menuStyle, GUILayout.Width(horizontalWidth)))
            {
                menuOpen = !menuOpen;
            }

            GUILayout.FlexibleSpace();

            if (GUILayout.Button("<<<", menuStyle))
            {                
                showCustomProperties = false;
                slideEffectTime = 0f;
                ChangeEffect(currentEffect > 0 ? currentEffect - 1 : visions.Count - 1);

                // Consumes the click so no control drawn later in this pass reacts to the same
                // event.
                Event.current.Use();
            }

            // Effect Name
            GUI.contentColor = Color.white;

            GUILayout.Label(EffectName(visions[currentEffect].GetType().ToString()).ToUpper(), menuStyle, GUILayout.Width(325));

            if (GUILayout.Button(">>>", menuStyle))
            {
                showCustomProperties = false;
                slideEffectTime = 0f;
                ChangeEffect(currentEffect < visions.Count - 1 ? currentEffect + 1 : 0);
            }

            GUILayout.FlexibleSpace();

            // Mute
            if (musicClip != null)
            {
                if (GUILayout.Button("MUTE", menuStyle))
                {
                    // Flips the global listener volume from 1 to 0 and back.
                    AudioListener.volume = 1f - AudioListener.volume;
                }
            }

            // FPS Counter
            if (fps < 15f)
            {
                GUI.contentColor = Color.red;
            }
            else if (fps < 24f)
            {
                GUI.contentColor = Color.yellow;
            }
            else
            {
                GUI.contentColor = Color.green;
            }

            GUILayout.Label(fps.ToString("000"), menuStyle, GUILayout.Width(50));

            GUI.contentColor = Color.white;

            GUILayout.Space(guiMargen);
            GUILayout.EndHorizontal();


            // Menu Box
            if (menuOpen == true)
            {
                GUILayout.BeginVertical(boxStyle, GUILayout.ExpandHeight(true), GUILayout.Width(guiWidth));
                GUILayout.Space(guiMargen);


                if (visions.Count > 0)
                {
                    // The scroll view lets the list grow beyond the menu height.
                    scrollPosition = GUILayout.BeginScrollView(scrollPosition, "box");

                    for (int i = 0; i < visions.Count; i++)
                    {
                        BaseVision se = visions[i];

                        // The selected row is drawn inside a box to mark it.
                        if (currentEffect == i)
                        {
                            GUILayout.BeginVertical("box");
                        }
                        else
                        {
                            GUILayout.BeginVertical();
                        }

                        GUILayout.BeginHorizontal();

                        // The toggle shows enabled but its result is never written back. Any click
                        // flips its return value, and the row is selected through ChangeEffect,
                        // which manages enabled itself. Old and new effects are both enabled
                        // during a crossfade, so two rows can briefly look checked.
                        if (GUILayout.Toggle(se.enabled, (guiTab + EffectName(se.GetType().ToString()))) != se.enabled)
                        {
                            showCustomProperties = false;
                            slideEffectTime = 0f;
                            ChangeEffect(i);
                        }

                        GUILayout.FlexibleSpace();

                        // Custom Attributes
                        if (currentEffect == i)
                        {
                            // Only the selected row gets the expand button; pressing it also stops
                            // the slideshow so the effect being edited stays on screen.
                            if (GUILayout.Button((showCustomProperties == true ? "-" : "+"), GUILayout.Width(30)))
                            {
                                slideEffectTime = 0f;
                                showCustomProperties = !showCustomProperties;
                            }
                        }

                        GUILayout.EndHorizontal();

                        // Draw custom attributes
                        if (currentEffect == i && showCustomProperties == true)
                        {
                            DrawCustomAttributes(se);
                        }

                        GUILayout.EndVertical();
                        GUILayout.Space(5f);
                    }

                    GUILayout.EndScrollView();
                }
                else
                {
                    GUILayout.Label("No 'Vision FX' effects found.");
                }


                GUILayout.Space(guiMargen);

                GUILayout.BeginVertical("box");
                GUILayout.Label("TAB - Hide/Show gui.");
                GUILayout.Label("PageUp/Down - Change effects.");

                if (string.IsNullOrEmpty(credits) == false)
                {
                    GUILayout.Space(guiMargen);
                    // Each '|' in credits becomes a line break.
                    GUILayout.Label(credits.Replace("|", "\n"), creditsStyle);
                }

                GUILayout.EndVertical();

                GUILayout.Space(guiMargen);

                if (GUILayout.Button("Open Web"))
                {
                    Application.OpenURL("https://www.nephasto.com/store/vision-fx.html");
                }

                GUILayout.FlexibleSpace();

                GUILayout.EndVertical();
            }
        }

        GUILayout.EndVertical();
    }

    /// <summary>
    /// Draws sliders for the properties of the effect's concrete type and assigns each result
    /// straight back, so edits apply in the same frame. The checks are separate ifs rather than
    /// else-ifs, so each matching type adds its own block. A final Reset row calls
    /// ResetDefaultValues on the effect.
    /// </summary>
    void DrawCustomAttributes(BaseVision visionEffect)
    {
        // Anime effect
        if (visionEffect is AnimeVision)
        {
            AnimeVision effect = (AnimeVision)visionEffect;
            effect.Radius = HorizontalSlider("Radius", effect.Radius, 0f, 2f);
            effect.Length = HorizontalSlider("Length", effect.Length, 0f, 5f);
            effect.Speed = HorizontalSlider("Speed", effect.Speed, 0f, 2f);
            effect.Frequency = HorizontalSlider("Frequency", effect.Frequency, 0f, 50f);
            effect.Softness = HorizontalSlider("Softness", effect.Softness, 0f, 1f);
            effect.Noise = HorizontalSlider("Noise", effect.Noise, 0f, 1f);
        }

        // Blurry effect
        if (visionEffect is BlurryVision)
        {
            BlurryVision effect = (BlurryVision)visionEffect;
            // Integer overload, so the slider value is truncated to whole frames.
            effect.Frames = HorizontalSlider("Frames", effect.Frames, 0, 10);
        }

        // Damage effect
        if (visionEffect is DamageVision)
        {
            DamageVision effect = (DamageVision)visionEffect;
            effect.Damage = HorizontalSlider("Damage", effect.Damage, 0f, 1f);
            effect.Definition = HorizontalSlider("Definition", effect.Definition, 0f, 1f);
            effect.DamageBrightness = HorizontalSlider("Brightness", effect.DamageBrightness, 0f, 10f);
            effect.Distortion = HorizontalSlider("Distortion", effect.Distortion, 0f, 1f);
            effect.Color = ColorSlider("Color", effect.Color);
        }

        // Double vision
        if (visionEffect is DoubleVision)
        {
            DoubleVision effect = (DoubleVision)visionEffect;
            effect.Strength = HorizontalSlider("Strength", effect.Strength, 0f, 1f);
            effect.Speed = HorizontalSlider("Speed", effect.Speed, 0f, 2f);
        }

        // Drunk effect
        if (visionEffect is DrunkVision)
        {
            DrunkVision effect = (DrunkVision)visionEffect;
            effect.Drunkenness = HorizontalSlider("Drunkenness", effect.Drunkenness, 0f, 1f);
            effect.DrunkSpeed = HorizontalSlider("Speed", effect.DrunkSpeed, 0f, 10f);
            effect.DrunkAmplitude = HorizontalSlider("Amplitude", effect.DrunkAmplitude, 0f, 1f);
            effect.Swinging = HorizontalSlider("Swinging", effect.Swinging, 0f, 1f);
            effect.Aberration = HorizontalSlider("Aberration", effect.Aberration, 0f, 10f);
            effect.VignetteAmount = HorizontalSlider("Blink strength", effect.VignetteAmount, 0f, 10f);
            effect.VignetteSpeed = HorizontalSlider("Blink speed", effect.VignetteSpeed, 0f, 10f);
        }

        // Fisheye effect
        if (visionEffect is FisheyeVision)
        {
            FisheyeVision effect = (FisheyeVision)visionEffect;
            // This range runs from -1 to 1, unlike the 0-based ranges of the other sliders.
            effect.Barrel = HorizontalSlider("Barrel", effect.Barrel, -1f, 1f);
        }

        // Ghost effect
        if (visionEffect is GhostVision)
        {
            GhostVision effect = (GhostVision)visionEffect;
            effect.Aperture = HorizontalSlider("Aperture", effect.Aperture, 0f, 10f);
            effect.Zoom = HorizontalSlider("Zoom", effect.Zoom, 0f, 2f);
            effect.Speed = HorizontalSlider("Speed", effect.Speed, 0f, 2f);
        }

        // Halftone effect
        if (visionEffect is HalftoneVision)
        {
            HalftoneVision effect = (HalftoneVision)visionEffect;
            effect.Size = HorizontalSlider("Size", effect.Size, 0f, 5f);
            effect.Angle = HorizontalSlider("Angle", effect.Angle, 0f, 180f);
            effect.Strength = HorizontalSlider("Strength", effect.Strength, 0f, 50f);
            effect.Sensitivity = HorizontalSlider("Sensitivity", effect.Sensitivity, 0f, 10f);
        }

        // Lego effect
        if (visionEffect is LegoVision)
        {
            LegoVision effect = (LegoVision)visionEffect;
            effect.Size = HorizontalSlider("Size", effect.Size, 0f, 1f);
        }

        // Neon vision
        if (visionEffect is NeonVision)
        {
            NeonVision effect = (NeonVision)visionEffect;
            effect.Edge = HorizontalSlider("Edge", effect.Edge, 0f, 4f);
            effect.EdgeColor = ColorSlider("Color", effect.EdgeColor);
        }

        // Scanner vision
        if (visionEffect is ScannerVision)
        {
            ScannerVision effect = (ScannerVision)visionEffect;
            effect.Tint = ColorSlider("Tint", effect.Tint);
            effect.LinesCount = HorizontalSlider("Lines count", effect.LinesCount, 0, 1000);
            effect.LinesStrength = HorizontalSlider("Lines strength", effect.LinesStrength, 0f, 1f);
            effect.ScanLineStrength = HorizontalSlider("Scanline strength", effect.ScanLineStrength, 0f, 1f);
            effect.ScanLineWidth = HorizontalSlider("Scanline width", effect.ScanLineWidth, 0f, 5f);
            effect.ScanLineSpeed = HorizontalSlider("Scanline speed", effect.ScanLineSpeed, -5f, 5f);
            effect.NoiseBandStrength = HorizontalSlider("Noise strength", effect.NoiseBandStrength, 0f, 1f);
            effect.NoiseBandWidth = HorizontalSlider("Noise width", effect.NoiseBandWidth, 0f, 5f);
            effect.NoiseBandSpeed = HorizontalSlider("Noise speed", effect.NoiseBandSpeed, -5f, 5f);
        }

        // Shake vision
        if (visionEffect is ShakeVision)
        {
            ShakeVision effect = (ShakeVision)visionEffect;
            effect.Magnitude = HorizontalSlider("Magnitude", effect.Magnitude, 0f, 2f);
            effect.Intensity = HorizontalSlider("Intensity", effect.Intensity, 0f, 10f);
        }

        // Trippy vision
        if (visionEffect is TrippyVision)
        {
            TrippyVision effect = (TrippyVision)visionEffect;
            effect.Speed = HorizontalSlider("Speed", effect.Speed, 0f, 10f);
            effect.Definition = HorizontalSlider("Definition", effect.Definition, 0f, 20f);
            effect.Displacement = HorizontalSlider("Displacement", effect.Displacement, 0f, 2f);
        }

        // Reset defaults button
        GUILayout.BeginHorizontal();
        // An empty label of the same width lines the button up with the slider column.
        GUILayout.Label("", GUILayout.Width(horizontalWidth));

        if (GUILayout.Button("Reset"))
        {
            visionEffect.ResetDefaultValues();
        }

        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// The slider works in float and is cast back to int, so 7.8 becomes 7. Labels sit in a fixed
    /// column horizontalWidth wide.
    /// </summary>
    int HorizontalSlider(string label, int value, int min, int max)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.Width(horizontalWidth));
        value = (int)GUILayout.HorizontalSlider((float)value, min, max);
        GUILayout.EndHorizontal();

        return value;
    }

    float HorizontalSlider(string label, float value, float min, float max)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.Width(horizontalWidth));
        value = GUILayout.HorizontalSlider(value, min, max);
        GUILayout.EndHorizontal();

        return value;
    }

    /// <summary>
    /// Draws two rows, x then y, sharing the same range; the second row's label is blank.
    /// </summary>
    Vector2 HorizontalSlider(string label, Vector2 value, float min, float max)
    {
        float x = value.x;
        float y = value.y;

        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.Width(horizontalWidth));
        x = GUILayout.HorizontalSlider(value.x, min, max);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("", GUILayout.Width(horizontalWidth));
        y = GUILayout.HorizontalSlider(value.y, min, max);
        GUILayout.EndHorizontal();

        return new Vector2(x, y);
    }

    /// <summary>
    /// Only hue is editable. The colour goes through HSV, the hue slider runs from 0 to 1, and
    /// saturation and value are kept, so a grey with saturation 0 stays grey whatever the hue.
    /// </summary>
    Color ColorSlider(string label, Color value)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.Width(horizontalWidth));

        float h, s, v;

        Color.RGBToHSV(value, out h, out s, out v);

        h = GUILayout.HorizontalSlider(h, 0, 1);
        value = Color.HSVToRGB(h, s, v);

        GUILayout.EndHorizontal();

        return value;
    }

    /// <summary>
    /// Builds a solid-colour texture for a style background. A 2×2 size means 4 pixels, and Apply
    /// uploads them so the texture can be drawn.
    /// </summary>
    Texture2D MakeTex(int width, int height, Color col)
    {
        Color[] pix = new Color[width * height];

        for (int i = 0; i < pix.Length; i++)
        {
            pix[i] = col;
        }

        Texture2D result = new Texture2D(width, height);

        result.SetPixels(pix);
        result.Apply();

        return result;
    }

    /// <summary>
    /// Each call starts its own crossfade, so quick successive calls overlap, and currentEffect
    /// holds the last index requested.
    /// </summary>
    void ChangeEffect(int effectIndex)
    {
        StartCoroutine(ChangeEffectCoroutine(effectIndex));
    }

    /// <summary>
    /// Waits startDelay, fades the intro message over changeEffectTime, hides it, then shows effect
    /// 0.
    /// </summary>
    IEnumerator StarDelayCoroutine()
    {
        yield return new WaitForSeconds(startDelay);

        if (message != null)
        {
            float time = changeEffectTime;            
            while(time>0f)
            {
                // Multiplying Color.white by the remaining fraction scales alpha too, so the text
                // fades to transparent.
                message.color = Color.white * (time / changeEffectTime);

                time -= Time.deltaTime;
                yield return null;
            }

            message.enabled = false;
        }

        ChangeEffect(0);
    }

    /// <summary>
    /// Crossfades from the current effect to effectIndex over changeEffectTime seconds.
    /// </summary>
    IEnumerator ChangeEffectCoroutine(int effectIndex)
    {
        // currentEffect switches immediately, so the GUI and key handling use the new index while
        // the blend runs.
        int oldEffect = currentEffect;

        currentEffect = effectIndex;

        if (oldEffect!=-1)
        {
            // The old effect starts fully shown and the new one hidden.
            visions[oldEffect].enabled = true;
            visions[oldEffect].Amount = 1f;            
        }

        visions[currentEffect].enabled = true;
        visions[currentEffect].Amount = 0f;

        float time = changeEffectTime;

        while (time > 0f)
        {
            if (oldEffect != -1)
            {
                // With changeEffectTime 0.25 and 0.1 s elapsed, time is 0.15, giving the old
                // effect Amount 0.6 and the new one 0.4.
                visions[oldEffect].Amount =  time / changeEffectTime;
            }

            visions[effectIndex].Amount = 1f - (time / changeEffectTime);

            time -= Time.deltaTime;
            yield return null;
        }

        // The loop stops once time drops to 0 or below, so the end values are set explicitly here
        // rather than left at the last fraction. The old effect stays on when it is the one shown
        // now, as when the current one is picked again or a quick switch went back to it.
        if (oldEffect != -1)
        {
            if (oldEffect != currentEffect)
            {
                visions[oldEffect].enabled = false;
                visions[oldEffect].Amount = 0f;
            }
        }
        else
        {
            // The first transition, from -1, turns the GUI bar on.
            guiShow = true;
        }

        visions[effectIndex].Amount = 1f;
    }

    /// <summary>
    /// Turns a full type name into a label. It strips the namespace, then inserts a space before an
    /// upper-case letter that follows a lower-case one, or before a non-initial upper-case letter
    /// followed by a lower-case one. For example, Nephasto.VisionFXAsset.DrunkVision becomes Drunk
    /// Vision.
    /// </summary>
    string EffectName(string name)
    {
        name = name.Replace("Nephasto.VisionFXAsset.", string.Empty);
        name = Regex.Replace(name, @"((?<=\p{Ll})\p{Lu})|((?!\A)\p{Lu}(?>\p{Ll}))", " $0");

        return name;
    }
}
