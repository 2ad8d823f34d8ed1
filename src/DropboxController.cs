using UnityEngine;

/// <summary>
/// On a drop box object (tag "DropboxController"): the id of its box in DropBoxManager.
/// </summary>
public class DropboxController : MonoBehaviour
{
    public int id;
}
