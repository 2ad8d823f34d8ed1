/*
 * Draws the world map: player, bed and grave markers, gate and altar states, zoom, and a
 * fog-of-war texture revealed around the player. World positions become map positions by negating
 * x and z and scaling by mapToReal. Load loads the saved fog, starts a loop that reveals fog every
 * 5 seconds, and sets the scale; Save writes the texture back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PanelMap : MonoBehaviour
{
    public Transform RealPlayer;

    public RectTransform MapPlayer;

    public RectTransform Grave;

    public RectTransform Bed;

    public Image NorthGate;

    public Image WestGate;

    public Sprite OpenGate;

    public Sprite CloseGame;

    public Image FirebollAltar;

    public Image SpeedAltar;

    public Image HealAltar;

    public Sprite UnactivatedAltar;

    public Sprite ActivatedAltar;

    public RectTransform Content;

    public Image FogOfWar;

    public Slider Zoom;

    private float mapLenght = 335f;

    private float realLength = 11000f;

    private float mapToReal;

    private float mapPixelScale = 0.36571428f;

    private float mapScale = 1f;

    private Texture2D FogOfWarCurrent;

    private Color half = new Color(0f, 0f, 0f, 0.5f);

    private Color clear = new Color(0f, 0f, 0f, 0f);

    private void Start()
    {
        Events.instance.AddListener<EventNewSkill>(ActionNewSkill);
        Load();
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventNewSkill>(ActionNewSkill);
    }

    private void ActionNewSkill(EventNewSkill res)
    {
        if (res.skill == SkillsEnum.OpenMap)
        {
            UpdateFogOfWarAltar();
        }
    }

    public void Load()
    {
        // 335 / 11000 ≈ 0.0305 map units per world unit; until this runs mapToReal is 0, so any
        // marker placed lands at the origin.
        mapToReal = mapLenght / realLength;
        mapScale = Zoom.value;
        Content.localScale = Vector2.one * mapScale;
        SetFogOfWar();
        GatesActivation(open: true);
    }

    public void Save()
    {
        SaveLoad.SaveMapFog(FogOfWarCurrent);
    }

    public void SetBedOn(Vector3 BedPosition)
    {
        Bed.gameObject.SetActive(true);
        Bed.anchoredPosition = new Vector2(0f - BedPosition.x, 0f - BedPosition.z) * mapToReal;
    }

    public void SetBedOff()
    {
        Bed.gameObject.SetActive(false);
        Bed.anchoredPosition = Vector2.zero;
    }

    public void SetGraveOn(Vector3 deadPlayerPosition)
    {
        Grave.gameObject.SetActive(true);
        Grave.anchoredPosition = new Vector2(0f - deadPlayerPosition.x, 0f - deadPlayerPosition.z) * mapToReal;
    }

    public void SetGraveOff()
    {
        Grave.gameObject.SetActive(false);
        Grave.anchoredPosition = Vector2.zero;
    }

    public void AltarActivation()
    {
        FirebollAltar.sprite = (MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Fireboll) ? ActivatedAltar : UnactivatedAltar);
        SpeedAltar.sprite = (MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Speed) ? ActivatedAltar : UnactivatedAltar);
        HealAltar.sprite = (MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Heal) ? ActivatedAltar : UnactivatedAltar);
    }

    /// <summary>
    /// Both gates always share one state.
    /// </summary>
    public void GatesActivation(bool open)
    {
        Sprite sprite = (WestGate.sprite = (open ? OpenGate : CloseGame));
        NorthGate.sprite = sprite;
    }

    public void ZoomValueChange()
    {
        mapScale = Zoom.value;
        Content.localScale = Vector2.one * mapScale;
    }

    private void SetFogOfWar()
    {
        FogOfWarCurrent = SaveLoad.LoadMapFog();
        // Stopping coroutines first keeps a single reveal loop when Load is called again.
        StopAllCoroutines();
        StartCoroutine(UpdateFog());
        UpdateFogOfWarPlayer();
    }

    private void UpdateFogOfWarPlayer()
    {
        Vector2 mapPosition = realToMap(RealPlayer.position);
        MapPlayer.anchoredPosition = mapPosition;
        UpdateFogOfWar(mapPosition);
    }

    /// <summary>
    /// Reveals with four times the radius: 24 pixels cleared and a half-tone ring out to 28.
    /// </summary>
    public void UpdateFogOfWarAltar()
    {
        Vector2 mapPosition = realToMap(RealPlayer.position);
        MapPlayer.anchoredPosition = mapPosition;
        UpdateFogOfWar(mapPosition, 4);
    }

    /// <summary>
    /// Works in fog-texture pixels: the map position is scaled by mapPixelScale, y shifted by 140
    /// first, and the square around it clamped to 0..128, so pixels 0 to 127 are touched. Inside
    /// clearRadius (6 × scale) pixels become transparent; in the ring out to halfRadius (7 × scale)
    /// a pixel darker than half becomes half, and one already at half or lighter becomes clear.
    /// Beyond halfRadius nothing changes.
    /// </summary>
    private void UpdateFogOfWar(Vector3 anchoredPosition, byte scale = 1)
    {
        Vector2 fogCenter = new Vector2(anchoredPosition.x * mapPixelScale, (anchoredPosition.y + 140f) * mapPixelScale);
        short clearRadius = (short)(6 * scale);
        short halfRadius = (short)(7 * scale);
        short clearRadiusSqr = (short)(clearRadius * clearRadius);
        short halfRadiusSqr = (short)(halfRadius * halfRadius);
        short minX = (short)Mathf.Clamp(fogCenter.x - halfRadius, 0f, 128f);
        short maxX = (short)Mathf.Clamp(fogCenter.x + halfRadius, 0f, 128f);
        short minY = (short)Mathf.Clamp(fogCenter.y - halfRadius, 0f, 128f);
        short maxY = (short)Mathf.Clamp(fogCenter.y + halfRadius, 0f, 128f);
        for (short x = minX; x < maxX; x = (short)(x + 1))
        {
            for (short y = minY; y < maxY; y = (short)(y + 1))
            {
                float sqrMagnitude = (fogCenter - new Vector2(x, y)).sqrMagnitude;
                if (!(sqrMagnitude > halfRadiusSqr))
                {
                    Color pixel = FogOfWarCurrent.GetPixel(x, y);
                    if (sqrMagnitude < clearRadiusSqr)
                    {
                        FogOfWarSetPixel(x, y, pixel, clear);
                    }
                    else if (pixel.a > half.a)
                    {
                        FogOfWarSetPixel(x, y, pixel, half);
                    }
                    else
                    {
                        FogOfWarSetPixel(x, y, pixel, clear);
                    }
                }
            }
        }
        // Uploads the changed pixels once per reveal, then the fog image gets a sprite made from
        // the texture.
        FogOfWarCurrent.Apply();
        FogOfWar.sprite = FogOfWarCurrent.ToSprite();
    }

    private IEnumerator UpdateFog()
    {
        while (true)
        {
            yield return new WaitForSeconds(5f);
            UpdateFogOfWarPlayer();
        }
    }

    private Vector2 realToMap(Vector3 realPosition)
    {
        // Example: world (1000, y, -500) becomes (-1000, 500) × 0.0305 ≈ (-30.5, 15.2).
        return new Vector2(0f - realPosition.x, 0f - realPosition.z) * mapToReal;
    }

    /// <summary>
    /// Skips SetPixel when the pixel already has the target color.
    /// </summary>
    private void FogOfWarSetPixel(short i, short j, Color curColor, Color targetColor)
    {
        if (!(curColor == targetColor))
        {
            FogOfWarCurrent.SetPixel(i, j, targetColor);
        }
    }
}
