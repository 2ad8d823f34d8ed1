/*
 * Mirrors the game's settings onto sliders, toggles, a quality dropdown and a language image, and
 * writes changes back. Most controls have a pair of methods: the handler named after the control
 * stores its value into MyGameManager, and the matching Update method pushes the stored value back
 * into the control and, for most, applies it. UpdateAll runs every push on enable and after a
 * quality change. The dropdown's options are filled in Start and again on each EventSetLang.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival;
using Survival.Interface.Game.Settings;
using Survival.Interface.Menu;

namespace Survival.Interface.Game.Settings
{
    public class PanelSettings : MonoBehaviour
    {
        public AverageFPS averageFPS;
        public SaveManager saveManager;
        public PanelMenu panelMenu;

        public Slider sliderSound;
        public Slider sliderMusic;
        public Slider sliderSensitivity;

        public Toggle toggleFog;

        public Toggle toggleAutoTarget;

        public Toggle toggleAutoDistance;
        public Slider sliderAutoDistance;

        /// <summary>
        /// OnEnable runs before Start, so the first UpdateAll reaches DropdownQualityUpdate before
        /// any options exist; this flag keeps the options from being read until they are filled.
        /// </summary>
        bool dropdownQualityInit = false;
        public Dropdown dropdownQuality;

        public Image imglang;
        public Sprite[] langLocaliz;

        void Start()
        {
            Events.instance.AddListener<EventSetLang>(UpdateLang);
            DropdownQualityUpdateLang();
        }

        void OnDestroy()
        {
            Events.instance.RemoveListener<EventSetLang>(UpdateLang);
        }

        void UpdateLang(EventSetLang res)
        {
            DropdownQualityUpdateLang();
        }

        void DropdownQualityUpdateLang()
        {
            // Adds one option per Unity quality level, in the same order, so a dropdown index
            // equals a quality level index; each label is looked up as "#Quality" plus the level's
            // name.
            string[] quality = QualitySettings.names;
            dropdownQuality.ClearOptions();
            foreach (string q in quality)
            {
                Dropdown.OptionData option = new Dropdown.OptionData(Localization.GetText("#Quality" + q));
                dropdownQuality.options.Add(option);
            }
            dropdownQualityInit = true;
            // Refilling can leave the selection stale, so the stored level is set again and the
            // caption is redrawn in the new language.
            DropdownQualityUpdate();
        }

        void OnEnable()
        {
            UpdateAll();
        }

        public void UpdateAll()
        {
            SliderMusicUpdate();
            SliderSoundUpdate();

            ToggleFogUpdae();

            ToggleAutoTargetUpdate();

            ToggleAutoDistanceUpdate();
            SliderAutoDistanceUpdate();

            SliderSensitivityUpdate();
            DropdownQualityUpdate();

            SwitchLangUpdate();
        }

        public void SliderMusic()
        {
            MyGameManager.musicVolume = sliderMusic.value;
            SliderMusicUpdate();
        }

        public void SliderMusicUpdate()
        {
            // The slider is written only when it differs from the stored volume, and the stored
            // volume is applied to the music either way.
            if (sliderMusic.value != MyGameManager.musicVolume)
            {
                sliderMusic.value = MyGameManager.musicVolume;
            }
            MyMusic.volume = MyGameManager.musicVolume;
        }

        public void SliderSound()
        {
            MyGameManager.soundVolume = sliderSound.value;
            SliderSoundUpdate();
        }

        public void SliderSoundUpdate()
        {
            if (sliderSound.value != MyGameManager.soundVolume)
            {
                sliderSound.value = MyGameManager.soundVolume;
            }
            MySound.volume = MyGameManager.soundVolume;
        }

        public void SliderSensitivity()
        {
            // Maps slider 0..1 onto the min..max range, rounded to the nearest whole value, so a
            // stored value read back into the slider gives the same value again (a cut-off would
            // turn 40 into 39 each time the panel opens).
            int value = Mathf.RoundToInt((MyGameManager.MaxCameraSesitivity - MyGameManager.MinCameraSesitivity) * sliderSensitivity.value);
            // Adds the minimum back: with min 10, max 50 and the slider at 0.75, the rounded 30
            // becomes 40.
            value += MyGameManager.MinCameraSesitivity;
            MyGameManager.cameraSesitivity = value;
            WorldEvents.SetCameraSesitivity(MyGameManager.cameraSesitivity);
        }

        public void SliderSensitivityUpdate()
        {
            WorldEvents.SetCameraSesitivity(MyGameManager.cameraSesitivity);
            // Inverse of SliderSensitivity: 40 with min 10 and max 50 gives (40 - 10) / 40 = 0.75;
            // min and max must differ, or the division leaves infinity or NaN.
            float value = MyGameManager.cameraSesitivity - MyGameManager.MinCameraSesitivity;
            value /= MyGameManager.MaxCameraSesitivity - MyGameManager.MinCameraSesitivity;
            if (sliderSensitivity.value != value)
            {
                sliderSensitivity.value = value;
            }
        }

        public void ToggleFog()
        {
            MyGameManager.fog = toggleFog.isOn;
            ToggleFogUpdae();
        }

        public void ToggleFogUpdae()
        {
            // RenderSettings.fog is set from the stored flag even when the toggle already matched.
            if (toggleFog.isOn != MyGameManager.fog)
            {
                toggleFog.isOn = MyGameManager.fog;
            }
            RenderSettings.fog = MyGameManager.fog;
        }

        public void ToggleAutoTarget()
        {
            // Only stores the flag; unlike the other handlers, it neither refreshes nor applies
            // anything here.
            MyGameManager.autoTarget = toggleAutoTarget.isOn;
        }

        public void ToggleAutoTargetUpdate()
        {
            if (toggleAutoTarget.isOn != MyGameManager.autoTarget)
            {
                toggleAutoTarget.isOn = MyGameManager.autoTarget;
            }
        }

        public void ToggleAutoDistance()
        {
            // The toggle is inverted, so "on" means manual distance and autoDistance is stored as
            // its negation; the distance slider can be used only while auto distance is off.
            MyGameManager.autoDistance = !toggleAutoDistance.isOn;
            ToggleAutoDistanceUpdate();
        }

        public void ToggleAutoDistanceUpdate()
        {
            bool value = !MyGameManager.autoDistance;
            if (toggleAutoDistance.isOn != value)
            {
                toggleAutoDistance.isOn = value;
            }
            sliderAutoDistance.interactable = value;
        }

        public void SliderAutoDistance()
        {
            // Same mapping as sensitivity, but the result goes to averageFPS.SetCameraDistance
            // instead of straight into MyGameManager.
            int value = Mathf.RoundToInt((MyGameManager.MaxCameraDistance - MyGameManager.MinCameraDistance) * sliderAutoDistance.value);
            value += MyGameManager.MinCameraDistance;
            averageFPS.SetCameraDistance(value);
        }

        public void SliderAutoDistanceUpdate()
        {
            // Inverse mapping from the stored camera distance onto the slider's 0..1 range.
            float value = MyGameManager.cameraDistance - MyGameManager.MinCameraDistance;
            value /= MyGameManager.MaxCameraDistance - MyGameManager.MinCameraDistance;
            if (sliderAutoDistance.value != value)
            {
                sliderAutoDistance.value = value;
            }
        }

        public void DropdownQuality()
        {
            // Refilling the options puts the dropdown back to 0 and the refresh then sets the
            // stored level again; that is no choice of the player's, so fog and auto distance
            // are left as they are.
            if (dropdownQuality.value == MyGameManager.qualityLevel)
            {
                return;
            }
            // A real change stores the new level, applies it through MyGameManager, then refreshes
            // every control to the stored values.
            MyGameManager.qualityLevel = dropdownQuality.value;
            MyGameManager.UpdateQualityLevel();
            UpdateAll();
        }

        public void DropdownQualityUpdate()
        {
            // The engine's level is changed only when it differs from the stored one, so repeated
            // refreshes do not apply the same level again.
            int level = QualitySettings.GetQualityLevel();
            if (level != MyGameManager.qualityLevel)
            {
                QualitySettings.SetQualityLevel(MyGameManager.qualityLevel);
            }
            if (dropdownQualityInit)
            {
                if (dropdownQuality.value != MyGameManager.qualityLevel)
                {
                    dropdownQuality.value = MyGameManager.qualityLevel;
                }
                // Setting the dropdown to the value it already holds does not redraw the caption,
                // so the caption is copied from the selected option after the options are
                // refilled.
                dropdownQuality.captionText.text = dropdownQuality.options[dropdownQuality.value].text;
            }
        }

        public void SwitchLang()
        {
            // Finds the current language from the shown sprite's name and steps to the next sprite
            // with wrap-around: with 3 sprites, index 2 goes to 0. An unknown sprite gives -1,
            // which becomes 0, the first language.
            int index = FindLangWithName(imglang.sprite.name);
            index = ++index % langLocaliz.Length;
            // Sprite names double as the language names passed to SetLanguage.
            Localization.instance.SetLanguage(langLocaliz [index].name, true);
            SwitchLangUpdate();
        }

        public void SwitchLangUpdate()
        {
            // Matches the language's ToString against the sprite names; with no match the image
            // keeps its current sprite.
            int index = FindLangWithName(Localization.instance.Lang.ToString());
            if (index >= 0)
            {
                imglang.sprite = langLocaliz [index];
            }
        }

        /// <summary>
        /// Returns the first index whose sprite name compares equal under string.CompareTo, or -1.
        /// </summary>
        int FindLangWithName(string langName)
        {
            for (int i = 0; i < langLocaliz.Length; i++)
            {
                if (langLocaliz [i].name.CompareTo(langName) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        public void FollowVK()
        {
            MyOpenURL.OpenUrlVKontakte();
        }

        public void FollowFB()
        {
            MyOpenURL.OpenUrlFacebook();
        }

        public void SaveAndExit()
        {
            // The interstitial is requested before saving, and the menu is shown only after
            // SaveGame returns.
            MyAppodeal.showInterstitial("Save and Exit");
            saveManager.SaveGame();
            panelMenu.Show();
        }
    }
}
