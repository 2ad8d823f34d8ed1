/*
 * Measures the average frame rate over a few seconds and sets how far the player sees: the
 * camera's far plane, the fog and the distance at which world cells load all follow
 * MyGameManager.cameraDistance. With auto distance on, the distance steps down while the average
 * stays under minFPS and back up while it stays over maxFPS, within MyGameManager's limits; with it
 * off, the settings slider sets it. RangeFog (1 by default) shortens the fog, e.g. in rain.
 */
using UnityEngine;
using BelnoFen.Game.Utility.WorldCell;

public class AverageFPS : MonoBehaviour
{
    /// <summary>
    /// Seconds over which the frame rate is averaged.
    /// </summary>
    public float interval = 2f;
    public float minFPS = 25f;
    public float maxFPS = 40f;
    public int step = 50;

    /// <summary>
    /// The fog ends at RangeFog times the camera distance and starts at fogStart of that.
    /// </summary>
    public float RangeFog = 1f;
    public float fogStart = 0.5f;

    private int frames;
    private float time;

    void Start()
    {
        Apply();
    }

    void Update()
    {
        frames++;
        time += Time.unscaledDeltaTime;
        if (time < interval)
        {
            return;
        }

        float fps = frames / time;
        frames = 0;
        time = 0;
        if (!MyGameManager.autoDistance)
        {
            return;
        }

        int distance = MyGameManager.cameraDistance;
        if (fps < minFPS && distance > MyGameManager.MinCameraDistance)
        {
            SetCameraDistance(distance - step);
        }
        else if (fps > maxFPS && distance < MyGameManager.MaxCameraDistance)
        {
            SetCameraDistance(distance + step);
        }
    }

    /// <summary>
    /// Stores the distance (MyGameManager keeps it within its limits) and applies it.
    /// </summary>
    public void SetCameraDistance(int distance)
    {
        MyGameManager.cameraDistance = distance;
        Apply();

        WorldToCellLoad cellLoader = FindObjectOfType<WorldToCellLoad>();
        if (cellLoader != null)
        {
            cellLoader.UpdateCameraDistance();
        }
    }

    public void UpdateFog()
    {
        RenderSettings.fogEndDistance = MyGameManager.cameraDistance * RangeFog;
        RenderSettings.fogStartDistance = RenderSettings.fogEndDistance * fogStart;
    }

    private void Apply()
    {
        if (Camera.main != null)
        {
            Camera.main.farClipPlane = MyGameManager.cameraDistance;
        }
        UpdateFog();
    }
}
