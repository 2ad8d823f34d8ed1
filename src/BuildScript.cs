/*
 * Runs build mode from the UI buttons. A mode string picks a numeric build type. Placeable types
 * get a pooled preview block that follows the screen-centre raycast every frame, and mode 255
 * turns left clicks into a select-then-confirm delete. Accepting a preview sends its id, attached
 * block id, position and heading to the player object, returns the preview to the pool and falls
 * back to move mode (254). BuildingSpawn rebuilds buildings from templates using the same type
 * lookup. The moveObjects and clickObject fields are shared by the raycast helpers, which read the
 * preview and overwrite the attached block as they go.
 */
using UnityEngine;
using Survival.Building;
using UnityEngine.UI;

public class BuildScript : MonoBehaviour
{
    /// <summary>
    /// Maximum length in world units for every raycast here, and also the starting distance
    /// GetMinHit compares against.
    /// </summary>
    const float RAY_DIST = 100;

    public Button btnAccept;
    public Button btnRotate;
    public Button btnDelete;

    public GameObject parentObjects;

    /// <summary>
    /// Preview block currently being placed; null when no preview is out of the pool.
    /// </summary>
    private BuildBlock moveObjects;

    //select for building
    BuildBlock clickObject;

    /// <summary>
    /// Current mode: 0 to 7 are building types from FindBuildType, 254 is move mode and 255 is
    /// delete mode.
    /// </summary>
    private byte BuildType = 1;

    /// <summary>
    /// Last string passed to SetBuildType; it is used as the pool key and the name of the next
    /// preview.
    /// </summary>
    private string selectItemName = string.Empty;

    /// <summary>
    /// Enabling and disabling both reset to move mode, which returns any preview to the pool and
    /// clears a delete selection.
    /// </summary>
    void OnEnable()
    {
        SetBuildType("move");
    }

    private void OnDisable()
    {
        SetBuildType("move");
    }

    void Update()
    {
        // BuildType is a byte, so every value except 255 takes this branch; in move mode (254)
        // moveObjects is null and Building does nothing.
        if (BuildType >= 0 && BuildType <= 254)
        {
            Building();
        }
        else if (BuildType == 255)
        {
            Destoyer();
        }
    }
    
    void Building()
    {
        // Each frame the preview moves to the snapped point under the screen centre, and
        // FindSetPos also updates its validity flag and attached block.
        if (moveObjects)
        {
            moveObjects.transform.position = FindSetPos();
        }
    }

    void Destoyer()
    {
        // Only the frame the left button goes down counts, so holding the button does not repeat
        // the selection.
        if (Input.GetMouseButtonDown(0))
        {
            FindDestroyObj(Input.mousePosition);
        }
    }

    /// <summary>
    /// Entry point for the mode buttons. The current preview is cancelled first, so switching
    /// between two items never leaves two previews out; then any delete selection is cleared. Types
    /// below 254 enable all three buttons and spawn a new preview, while move and delete modes
    /// leave only the delete button usable. Example: "Fence" gives type 1 and a new preview;
    /// "delete" gives 255 and no preview.
    /// </summary>
    public void SetBuildType(string str)
    {
        CencleMoveObject();

        selectItemName = str;
        BuildType = FindBuildType(selectItemName);

        if (clickObject)
        {
            clickObject.Select(false);
            clickObject = null;
        }

        if (moveObjects)
        {
            moveObjects.Select(false);
        }

        if (BuildType >= 0 && BuildType < 254)
        {
            btnAccept.interactable = true;
            btnDelete.interactable = true;
            btnRotate.interactable = true;

            InstantiateObject();
        }
        else
        {
            btnAccept.interactable = false;
            btnDelete.interactable = true;
            btnRotate.interactable = false;
        }
    }

    /// <summary>
    /// Takes a pooled object by item name, so the pool must hold an object with a BuildBlock for
    /// that name. The random id (0 up to, but not including, int.MaxValue) becomes the preview's
    /// uniqueId.
    /// </summary>
    void InstantiateObject()
    {
        if (moveObjects)
        {
            moveObjects.Select(false);
        }

        GameObject go = PullObjects.Get(selectItemName);
        go.transform.parent = parentObjects.transform;
        go.SetActive(true);
        moveObjects = go.GetComponent<BuildBlock>();

        moveObjects.MyInit(BuildType, selectItemName, Random.Range(0, System.Int32.MaxValue));

        // FindPointOnMap needs moveObjects already set, because it writes the preview's flag and
        // attached block.
        moveObjects.transform.position = FindPointOnMap(MApplication.instance.ScreenCenter);
        // Overrides the flag FindPointOnMap just set, so the preview starts invalid until the next
        // FindSetPos recomputes it.
        moveObjects.isInvalidPos = true;
    }

    /// <summary>
    /// Bound to the accept button. TouchEnd runs first, so a door or window is parented to its wall
    /// and a preview that cannot be built is destroyed before the build request is considered.
    /// </summary>
    public void AcceptMoveObject()
    {
        TouchEnd();
        if (moveObjects)
        {
            AcceptMoveObjectBuild();
            BuildType = 254;
        }
    }

    void TouchEnd()
    {
        if (moveObjects)
        {
            // Only type 2 (windows and doors) is parented to the block it was aimed at; other
            // types stay under parentObjects.
            if (BuildType == 2 && clickObject)
            {
                moveObjects.transform.parent = clickObject.transform;
            }
            clickObject = null;

            moveObjects.BuildObject();
        }
    }

    /// <summary>
    /// Sends a build request only when the last check passed. The preview is never kept as the
    /// building: it goes back to the pool either way, and the mode then resets to move.
    /// </summary>
    void AcceptMoveObjectBuild()
    {
        if (moveObjects.canBuild)
        {
            int Id = ParseObjects.instance.items.GetIdByName(moveObjects.name);
            int ClickObjId = moveObjects.GetClickObjectId();
            Vector3 Pos = moveObjects.GetRealPosition();
            // Heading is truncated to whole degrees; for example, 89.9 becomes 89 and 270.0 stays
            // 270.
            int heading = (int)moveObjects.GetRotation().eulerAngles.y;

            MyPlayer.instance.BuildingSpawn(Id, ClickObjId, Pos, heading);
        }

        PullObjects.Return(moveObjects.gameObject, true);

        moveObjects = null;

        SetBuildType("move");
    }

    /// <summary>
    /// Public, and also the first step of SetBuildType. It always leaves the script in move mode
    /// (254), with or without a preview.
    /// </summary>
    public void CencleMoveObject()
    {
        if (moveObjects)
        {
            PullObjects.Return(moveObjects.gameObject, true);

            moveObjects = null;
        }
        BuildType = 254;
    }

    /// <summary>
    /// The first manual turn switches off automatic alignment, so BuildBlockType1.GetCellPos stops
    /// overwriting the rotation; BuildBlockType2 still copies its wall's rotation.
    /// </summary>
    public void RotateMoveObject()
    {
        if (moveObjects)
        {
            moveObjects.autorotat = false;
            Vector3 newRot = moveObjects.transform.rotation.eulerAngles;

            // Quarter turn about the vertical axis; from 270 this gives 360, which
            // Quaternion.Euler treats as 0.
            newRot.y += 90;

            moveObjects.transform.rotation = Quaternion.Euler(newRot);
        }
    }

    /// <summary>
    /// Rebuilds a placed building from a template. The id is mapped to an item name and the name to
    /// a type; then a pooled object of that name is positioned, turned to the heading around y,
    /// activated and loaded as a finished, valid block. Unlike a preview, the result keeps the
    /// template's unique id and child id.
    /// </summary>
    public BuildBlock BuildingSpawn(BuildingTemplate buildTemp, Transform parent)
    {
        string buildingName = ParseObjects.instance.items.GetNameById(buildTemp.buildingId);
        byte type = FindBuildType(buildingName);

        if (type >= 0)
        {
            GameObject go = PullObjects.Get(buildingName);
            go.transform.parent = parent;
            go.transform.position = buildTemp.pos;
            go.transform.rotation = Quaternion.Euler(0, buildTemp.heading, 0);
            go.SetActive(true);

            BuildBlock buildObj = go.GetComponent<BuildBlock>();
            buildObj.LoadObject(type, buildingName, buildTemp);
            return buildObj;
        }
        else
        {
            MyDebug.LogError("BuildingSpawn " + buildingName + " " + buildTemp.buildingUniqueId + "  " + buildTemp.buildingId);
        }

        return null;
    }

    /// <summary>
    /// Substring match, so the check order decides the result. "WallDoor" matches "Wall" first and
    /// becomes 1; "WallInterior" is kept out of the walls and becomes 6. Any unmatched name becomes
    /// 255, which is delete mode.
    /// </summary>
    byte FindBuildType(string buildingName)
    {
        // Each group is tried in turn and the first match wins. The tests are case-sensitive
        // substring checks, so "move" matches but "Move" falls through to 255.
        byte typeToServer = 0;
        string[] serchList = new string[] { "Foundation", "Stairs", "Firecamp", "ChristmasTree" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        typeToServer = 1;
        serchList = new string[] { "Wall", "WallDoor", "WallWindow", "HalfWall", "Fence" };
        if (FindInStringArray(buildingName, serchList) && !buildingName.Contains("WallInterior"))
        {
            return typeToServer;
        }

        typeToServer = 2;
        // Only names that matched no wall word reach this group, so "WallWindow" and "WallDoor"
        // are already type 1 and only other window or door names get 2.
        serchList = new string[] { "Window", "Door" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        typeToServer = 3;
        serchList = new string[] { "Floor" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        typeToServer = 4;
        serchList = new string[] { "Roof" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        typeToServer = 5;
        serchList = new string[] { "BigInterior" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        typeToServer = 6;
        // "WallInterior" reaches this group because the wall group excluded it.
        serchList = new string[] { "WallInterior" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        typeToServer = 7;
        serchList = new string[] { "SmallInterior" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        typeToServer = 255;
        // The mode keywords are checked after every building group, so they match only names that
        // contain no building word.
        serchList = new string[] { "delete" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        typeToServer = 254;
        serchList = new string[] { "move" };
        if (FindInStringArray(buildingName, serchList))
        {
            return typeToServer;
        }

        return 255;
    }

    /// <summary>
    /// Returns true on the first entry that is a substring of findIn; an empty list gives false,
    /// and findIn must not be null.
    /// </summary>
    bool FindInStringArray(string findIn, string[] searchList)
    {
        foreach (string str in searchList)
        {
            if (findIn.Contains(str))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Delete mode takes two clicks. The first hit on a House-tagged block selects it, and a second
    /// click on the same object calls Select(true) again, which in BuildBlock asks the player to
    /// despawn it. Hitting another House block moves the selection; hitting anything else, or
    /// nothing within RAY_DIST, clears it.
    /// </summary>
    void FindDestroyObj(Vector3 ClickPos)
    {
        Ray mouseRay = Camera.main.ScreenPointToRay(ClickPos);
        RaycastHit hit;
        if (Physics.Raycast(mouseRay, out hit, RAY_DIST))
        {
            if (hit.collider.tag.CompareTo("House") == 0)
            {
                if (clickObject == null)
                {
                    clickObject = hit.collider.GetComponent<BuildBlock>();
                    if (clickObject)
                    {
                        clickObject.Select(true);
                    }
                }
                else
                {
                    if (hit.collider.gameObject.Equals(clickObject.gameObject))
                    {
                        clickObject.Select(true);
                    }
                    else
                    {
                        clickObject.Select(false);
                        // If the new House collider has no BuildBlock, the selection ends up
                        // empty.
                        clickObject = hit.collider.GetComponent<BuildBlock>();
                        if (clickObject)
                        {
                            clickObject.Select(true);
                        }
                    }
                }
            }
            else if (clickObject)
            {
                clickObject.Select(false);
                clickObject = null;
            }
        }
        else if (clickObject)
        {
            clickObject.Select(false);
            clickObject = null;
        }
    }

    /// <summary>
    /// Takes the world point under the screen centre and snaps it with the preview's own GetCellPos
    /// override, so each subclass decides its grid and may change the rotation and isInvalidPos.
    /// </summary>
    Vector3 FindSetPos()
    {
        Vector3 ScreenCenter = FindPointOnMap(MApplication.instance.ScreenCenter);

        BuildBlock blockBase = moveObjects.GetComponent<BuildBlock>();

        return blockBase ? blockBase.GetCellPos(ScreenCenter) : ScreenCenter;
    }

	/// <summary>
	/// Casts from the camera through a screen point and takes the nearest House or Map hit that is
	/// not the preview. A House hit also becomes the preview's attached block, read from the
	/// collider's object or else its parent; a Map hit keeps whatever block was attached before. On
	/// a miss the input screen coordinate is returned unchanged and the preview is marked invalid.
	/// </summary>
	Vector3 FindPointOnMap(Vector3 ClickPos)
    {
        Ray mouseRay = Camera.main.ScreenPointToRay(ClickPos);
        RaycastHit[] hits;
        hits = Physics.RaycastAll(mouseRay, RAY_DIST);
        RaycastHit firsthit = GetMinHit(hits);

        if (firsthit.collider != null)
        {
            if ((firsthit.collider.tag.CompareTo("House") == 0))
            {
                clickObject = firsthit.collider.GetComponent<BuildBlock>();
                if (clickObject == null)
                {
                    clickObject = firsthit.transform.parent.GetComponent<BuildBlock>();
                }
                moveObjects.SetClickObj(clickObject);
            }

            moveObjects.isInvalidPos = false;
            return firsthit.point;
        }

        moveObjects.isInvalidPos = true;
        return ClickPos;
    }

    /// <summary>
    /// RaycastAll returns hits in no guaranteed order, so the nearest qualifying hit is chosen by
    /// distance from the camera. When nothing qualifies, the default RaycastHit is returned with a
    /// null collider, which is how FindPointOnMap detects a miss.
    /// </summary>
    RaycastHit GetMinHit(RaycastHit[] hits)
    {
        RaycastHit newRay = new RaycastHit();

        float minDist = RAY_DIST;
        for (int i = 0; i < hits.Length; i++)
        {
            string tagObj = hits[i].collider.tag;
            if (tagObj.CompareTo("House") == 0 || tagObj.CompareTo("Map") == 0)
            {
                // Skips the preview's own collider so the cast does not land on the block being
                // placed.
                if ((moveObjects == null) || ((moveObjects) && !hits[i].collider.gameObject.Equals(moveObjects.gameObject)))
                {
                    float dist = Vector3.Distance(Camera.main.transform.position, hits[i].point);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        newRay = hits[i];
                    }
                }
            }
        }
        return newRay;
    }

}
