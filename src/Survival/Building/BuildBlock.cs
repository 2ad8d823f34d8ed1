/*
 * Base behaviour for placeable building blocks, used both as a live preview and as a finished
 * building. MyInit turns a pooled object into a preview: it adds a BuildBlockMoving component
 * whose FixedUpdate reruns ChecksCanBuild every physics step, tinting the block green or red from
 * isInvalidPos and the subclass Checks. LoadObject instead sets up a finished block from a
 * template, with colliders on and its fire action run. Subclasses supply GetCellPos snapping and
 * Checks. CheckDown, CheckBack and CheckCollision give them support and overlap tests, and
 * clickObject links a block to the block it is attached to.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlock : UniqueObject
	{
        /// <summary>
        /// Numeric type from FindBuildType; GetPosition treats type 1 (walls) specially, and
        /// BuildBlockType1 refuses to attach to type 4.
        /// </summary>
        public byte buildType;
        /// <summary>
        /// Id of the attached block: -1 for a fresh preview, or the template's childId for a loaded
        /// block. It is sent with build requests.
        /// </summary>
        private int clickObjectId;

        /// <summary>
        /// While true, subclass snapping may overwrite the rotation; RotateMoveObject clears it.
        /// </summary>
        public bool autorotat = true;
        /// <summary>
        /// Result of the last ChecksCanBuild; loaded blocks start as true.
        /// </summary>
        public bool canBuild;
        /// <summary>
        /// Set by the snapping code; while true, ChecksCanBuild fails without running Checks.
        /// </summary>
        public bool isInvalidPos = true;

        private bool collFlag;
        /// <summary>
        /// Set by the first Select(true); a second Select(true) while it is set requests a despawn
        /// instead.
        /// </summary>
        private bool isSelect;
        private Vector3 _blockSize;

        /// <summary>
        /// Resolved lazily from clickObjectId through SpawnBuildingController whenever the cached
        /// reference is null. Unity's null check is also true for a destroyed object, so a
        /// destroyed block is looked up again.
        /// </summary>
        public BuildBlock clickObject
        {
            get
            {
                if (_clickObject == null)
                {
                    _clickObject = SpawnBuildingController.instance.GetBuildBlock(clickObjectId);
                }
                return _clickObject;
            }
            set
            {
                _clickObject = value;
            }
        }
        private BuildBlock _clickObject;
        /// <summary>
        /// Size of the BoxCollider on this object in its local units, cached on first use. Zero
        /// means the size has not been read yet, so setting it to zero makes the next get read the
        /// collider again. The object must have a BoxCollider.
        /// </summary>
        public Vector3 blockSize
        {
            get
            {
                if (_blockSize == Vector3.zero)
                {
                    BoxCollider col = GetComponent<BoxCollider>();
                    _blockSize = col.size;
                }
                return _blockSize;
            }
            set
            {
                _blockSize = value;
            }
        }
        /// <summary>
        /// The first child, but only if it is named exactly "ColorMesh"; otherwise null, and the
        /// lookup repeats on every get.
        /// </summary>
        public Transform colorMesh
        {
            get
            {
                if (_colorMesh == null && transform.childCount > 0)
                {
                    _colorMesh = transform.GetChild(0);
                    if (_colorMesh.name.CompareTo("ColorMesh") != 0)
                    {
                        _colorMesh = null;
                    }
                }
                return _colorMesh;
            }
            set
            {
                _colorMesh = value;
            }
        }
        private Transform _colorMesh;

        /// <summary>
        /// Present only while the block is a preview.
        /// </summary>
        private BuildBlockMoving Moving;

        /// <summary>
        /// Finishing path for blocks built from a template: no moving component, valid and
        /// buildable, ids taken from the template, solid colliders on, highlight removed, and
        /// DestroyObjectAction run, which lights any FireObject.
        /// </summary>
        public void LoadObject(byte type, string name, BuildingTemplate buildTemp)
        {
            SetMoving(false);

            isInvalidPos = false;
            canBuild = true;
            buildType = type;
            this.name = name;
            uniqueId = buildTemp.buildingUniqueId;
            clickObjectId = buildTemp.childId;
            typeId = buildTemp.buildingId;
            SetColliderEnable(true);
            Select(false);
            DestroyObjectAction();
        }

        /// <summary>
        /// Preview path. Solid colliders, including those on children, are switched off so they
        /// stay out of the placement raycasts. The block starts red and invalid until snapping and
        /// the checks say otherwise.
        /// </summary>
        public void MyInit(byte type, string name, int id)
        {
            SetMoving(true);

            isInvalidPos = true;
            buildType = type;
            this.name = name;
            uniqueId = id;
            clickObjectId = -1;
            SetColliderEnable(false);
            SetCanBuild(false);
            ChecksCanBuild();
        }

        /// <summary>
        /// Stores the id, which GetClickObjectId reads for the build request, and also the
        /// reference, so the clickObject getter needs no lookup.
        /// </summary>
        public void SetClickObj(BuildBlock clickObj)
        {
            clickObjectId = clickObj.uniqueId;
            clickObject = clickObj;
        }
        public void SetCanBuild(bool value)
        {
            canBuild = value;
            if (value)
            {
                SetMaterialColor(Color.green);
            }
            else
            {
                SetMaterialColor(Color.red);
            }
        }
        /// <summary>
        /// Selecting twice confirms a delete: the first call marks the block and tints it blue, and
        /// the second asks MyPlayer to despawn it by uniqueId. Deselecting restores the normal look
        /// and the solid colliders; if the block is still a preview, it also stops moving and runs
        /// DestroyObjectAction.
        /// </summary>
        public void Select(bool selected)
        {
            if (selected)
            {
                if (isSelect)
                {
                    MyPlayer.instance.BuildingDespawn(uniqueId);
                }
                else
                {
                    isSelect = true;
                    SetMaterialColor(Color.blue);
                }
            }
            else
            {
                isSelect = false;
                SetMaterialColor(Color.white);
                SetColliderEnable(true);
                if (Moving != null)
                {
                    SetMoving(false);
                    DestroyObjectAction();
                }
            }
        }

        /// <summary>
        /// Destroys the object outright, without returning it to the pool, when the last check
        /// failed; a buildable block is left untouched.
        /// </summary>
        public void BuildObject()
        {
            if (!canBuild)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// With a ColorMesh child, the tint goes on that overlay, and white hides it. Without one,
        /// every MeshRenderer on this object and its children is tinted, white included. Alpha is
        /// kept from the current _Color, so the shaders must have that property, and reading
        /// .material gives each renderer its own material instance.
        /// </summary>
        private void SetMaterialColor(Color color)
        {
            if (colorMesh != null)
            {
                MeshRenderer meshRenderer = colorMesh.GetComponent<MeshRenderer>();
                if (color == Color.white)
                {
                    colorMesh.gameObject.SetActive(false);
                }
                else
                {
                    colorMesh.gameObject.SetActive(true);
                    color.a = meshRenderer.material.GetColor("_Color").a;
                    meshRenderer.material.SetColor("_Color", color);
                }
            }
            else
            {
                MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer m in meshRenderers)
                {
                    color.a = m.material.GetColor("_Color").a;
                    m.material.SetColor("_Color", color);
                }
            }
        }

        /// <summary>
        /// Runs when a block becomes a finished building; the base version switches on a FireObject
        /// if the object has one.
        /// </summary>
        protected virtual void DestroyObjectAction()
        {
            FireObject fire = GetComponent<FireObject>();
            if (fire)
            {
                fire.SetFireActive(true);
            }
        }

        /// <summary>
        /// Base blocks accept any position; subclasses add support and overlap tests.
        /// </summary>
        protected virtual bool Checks()
        {
            return true;
        }

        /// <summary>
        /// No snapping: the point is used as it is and counted as valid.
        /// </summary>
        public virtual Vector3 GetCellPos(Vector3 Pos)
        {
            isInvalidPos = false;
            return Pos;
        }

        /// <summary>
        /// Reduces a direction to the signed unit axis of its largest component. Example: (0.8,
        /// 0.1, -0.6) becomes (1, 0, 0). Ties fall to z, so (0.6, 0, 0.6) becomes (0, 0, 1), and a
        /// zero vector stays zero.
        /// </summary>
        public virtual Vector3 FindMaxValue(Vector3 newPos)
        {
            if (Mathf.Abs(newPos.x) > Mathf.Abs(newPos.y)
                && Mathf.Abs(newPos.x) > Mathf.Abs(newPos.z))
            {
                newPos.x = newPos.x / Mathf.Abs(newPos.x);
                newPos.y = newPos.z = 0;
            }
            else if (Mathf.Abs(newPos.y) > Mathf.Abs(newPos.x)
                    && Mathf.Abs(newPos.y) > Mathf.Abs(newPos.z))
            {
                newPos.y = newPos.y / Mathf.Abs(newPos.y);
                newPos.x = newPos.z = 0;
            }
            else
            {
                if (newPos.z != 0)
                {
                    newPos.z = newPos.z / Mathf.Abs(newPos.z);
                }
                newPos.x = newPos.y = 0;
            }
            return newPos;
        }

        /// <summary>
        /// Changes only solid colliders; triggers keep their state. GetComponentsInChildren does
        /// not return components on inactive children, so those are left alone.
        /// </summary>
        public virtual void SetColliderEnable(bool enable)
        {
            Collider[] cols = GetComponentsInChildren<Collider>();
            foreach (Collider col in cols)
            {
                if (!col.isTrigger)
                {
                    col.enabled = enable;
                }
            }
        }

        /// <summary>
        /// Mirror of SetColliderEnable for trigger colliders only.
        /// </summary>
        public virtual void SetTriggerEnable(bool enable)
        {
            Collider[] cols = GetComponentsInChildren<Collider>();
            foreach (Collider col in cols)
            {
                if (col.isTrigger)
                {
                    col.enabled = enable;
                }
            }
        }

        /// <summary>
        /// Adding is idempotent: an existing component is reused and only its back-reference is
        /// refreshed.
        /// </summary>
        public void SetMoving(bool value)
        {
            if (!value)
            {
                if (Moving != null)
                {
                    Destroy(Moving);
                }
            }
            else
            {
                if (Moving == null)
                {
                    Moving = gameObject.AddComponent<BuildBlockMoving>();
                }
                Moving.buildBlock = this;
            }
        }

        /// <summary>
        /// The &amp;&amp; skips Checks entirely when the position is invalid.
        /// </summary>
        public void ChecksCanBuild()
        {
            bool passed = !isInvalidPos;
            passed = passed && Checks();
            SetCanBuild(passed);
        }

        /// <summary>
        /// Casts downward from one block height above the pivot over 1.5 heights, so the ray
        /// reaches half a block below the pivot. Example: height 2 at y = 0 casts from y = 2 to y =
        /// -1.
        /// </summary>
        public int CheckDown(string[] nonColName)
        {
            Vector3 StartPos = transform.position;
            StartPos.y += blockSize.y;

            float length = blockSize.y * 1.5f;
            return CheckSide(StartPos, -transform.up, length, nonColName);
        }

        /// <summary>
        /// Casts backwards through the block's full depth, starting half a depth in front of the
        /// pivot. Example: depth 1 casts from 0.5 in front to 0.5 behind.
        /// </summary>
        public int CheckBack(string[] nonColName)
        {
            float length = blockSize.z;

            Vector3 StartPos = transform.position;
            StartPos += transform.forward * (length/2.0f);

            return CheckSide(StartPos, -transform.forward, length, nonColName);
        }

        /// <summary>
        /// Returns -1 if any hit other than this object has a name containing a listed word, 1 if
        /// there are other hits and none is listed, and 0 if nothing else was hit. Only collider
        /// names are matched, not tags.
        /// </summary>
        private int CheckSide(Vector3 StartPos, Vector3 StartDir, float length, string[] nonColName)
        {
            int isBuildStair = 0;
            Ray Ray = new Ray(StartPos, StartDir);
            RaycastHit[] hits;
            hits = Physics.RaycastAll(Ray, length);
            foreach (RaycastHit hit in hits)
            {
                if (!hit.collider.gameObject.Equals(gameObject))
                {
                    bool onNonBuildable = false;
                    string nameCol = hit.collider.name;
                    foreach (string item in nonColName)
                    {
                        if (nameCol.Contains(item))
                        {
                            onNonBuildable = true;
                            break;
                        }
                    }
                    if (onNonBuildable)
                    {
                        return -1;
                    }
                    isBuildStair = 1;
                }
            }

            return isBuildStair;
        }

        /// <summary>
        /// Samples a 5 by 5 grid of rays running along world z through the block's box, scaled to
        /// 80% and turned by its rotation, centred half a height above the pivot. Example: size (2,
        /// 2, 1) unrotated gives x and y samples at -0.8, -0.48, -0.16, 0.16 and 0.48 from the
        /// centre, with each ray spanning z from -0.4 to 0.4. Returns true on the first line that
        /// hits something blocking.
        /// </summary>
        public bool CheckCollision()
        {
            float kBlock = 0.8f;
            Vector3 blockRot = transform.rotation * blockSize * kBlock;
            Vector3 offset = blockRot / 2;
            int rayCount = 5;
            float deltax = blockRot.x / rayCount;
            float deltay = blockRot.y / rayCount;
            Vector3 p1, p2;
            Vector3 center = transform.position;
            center.y += blockSize.y / 2;
            for (int i = 0; i < rayCount; i++)
            {
                p2.x = p1.x = center.x - offset.x + i * deltax;
                for (int j = 0; j < rayCount; j++)
                {
                    p2.y = p1.y = center.y - offset.y + j * deltay;
                    p1.z = center.z - offset.z;
                    p2.z = center.z + offset.z;
                    if (CheckCollisionLine(p1, p2))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A hit blocks if it is another object whose name or tag contains any of the listed words.
        /// </summary>
        private bool CheckCollisionLine(Vector3 StartPoint, Vector3 EndPoint)
        {
            float dist = Vector3.Distance(StartPoint, EndPoint);
            Ray Ray = new Ray(StartPoint, EndPoint - StartPoint);
            RaycastHit[] hits;
            hits = Physics.RaycastAll(Ray, dist);
            foreach (RaycastHit hit in hits)
            {
                string[] PushName = new string[] { "House", "Animal", "StaticResource", "Palm", "Rock", "Bush", "Sand", "Iron" };
                if (!hit.collider.gameObject.Equals(gameObject))
                {
                    string nameCol = hit.collider.name;
                    string tagCol = hit.collider.tag;
                    foreach (string nameElem in PushName)
                    {
                        if (nameCol.Contains(nameElem) || tagCol.Contains(nameElem))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public int GetClickObjectId()
        {
            return clickObjectId;
        }

        /// <summary>
        /// For walls this walks down the chain of attached blocks until it reaches a non-wall, so a
        /// wall on a wall on a foundation reports the foundation's position. A wall with no
        /// attached block gives Vector3.zero. Floors and roofs build their grid from this value.
        /// </summary>
        public Vector3 GetPosition()
        {
            if (buildType == 1)
            {
                return clickObject ? clickObject.GetPosition() : Vector3.zero;
            }
            return transform.position;

        }

        public Vector3 GetRealPosition()
        {
            return transform.position;
        }

        public Quaternion GetRotation()
        {
            return transform.rotation;
        }

        /// <summary>
        /// Builds a localization key from the object name; for example, "Wall" looks up
        /// "#GameIconWallInfo".
        /// </summary>
        public string GetName()
        {
            return Localization.GetText("#GameIcon" + name + "Info");
        }
    }

    /// <summary>
    /// Added by SetMoving(true), which sets buildBlock right after adding it, and destroyed by
    /// SetMoving(false). While present it rechecks placement every physics step.
    /// </summary>
    public class BuildBlockMoving : MonoBehaviour
    {
        public BuildBlock buildBlock;

        private void FixedUpdate()
        {
            buildBlock.ChecksCanBuild();
        }
    }
}
