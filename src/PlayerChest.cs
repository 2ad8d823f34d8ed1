/*
 * Opens and closes a placed chest. Open plays the animation and reports the chest's BuildBlock id
 * one second later, so the loot opens after the lid moves. It also listens for the loot window
 * closing, which plays the close animation and removes the listener.
 */
using UnityEngine;
using Survival.Building;


public class PlayerChest : MonoBehaviour {
    private Animator _anim;
    private BuildBlock _buildBlock;
    /// <summary>
    /// Components are fetched on first use and cached, so Open and Close work without any prior
    /// setup call.
    /// </summary>
    private Animator anim { 
        get
        {
            if (_anim == null)
                _anim = GetComponent<Animator>();
            return _anim;
        } 
    }

    private BuildBlock buildBlock
    {
        get
        {
            if (_buildBlock == null)
                _buildBlock = GetComponent<BuildBlock>();
            return _buildBlock;
        }
    }

	public void Open(){
        Invoke("InvokeOpen", 1);
        anim.Play("Open");
        Events.instance.AddListener<EventLootClose>(ListenerLootClose);
    }
    void InvokeOpen()
    {
        WorldEvents.PlayerChestOpen(buildBlock.uniqueId);
    }

    public void Close()
    {
        anim.Play("Close");
        Events.instance.RemoveListener<EventLootClose>(ListenerLootClose);
    }

    void ListenerLootClose(EventLootClose arg)
    {
        Close();
    }
}
