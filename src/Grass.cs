/*
 * Hides or reveals roles by the grass patch they stand in, judged relative to the local player.
 * Entering a patch writes its id into Role.GrassID, and leaving resets it to -1. Another role
 * entering is drawn translucent if it shares the local player's patch and is invisible otherwise.
 * When the local player enters, the patch itself turns translucent and every server player and AI
 * in the same patch is revealed. When the local player leaves, the patch's shaders are restored
 * and all roles still in any patch are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grass : MonoBehaviour {

    public int id;
    public Shader originShader;
    public List<MeshRenderer> meshRendererList = new List<MeshRenderer>();
    /// <summary>
    /// Filled in Start in the same order as meshRendererList, so the two lists stay aligned by
    /// index.
    /// </summary>
    private List<Shader> originShaderList = new List<Shader>();

	// Use this for initialization
	void Start () {

        // Only the first material's shader is recorded and later swapped, both here and for each
        // listed renderer.
        if (GetComponent<MeshRenderer>() != null)
        {
            originShader = GetComponent<MeshRenderer>().materials[0].shader;
        }
        foreach (var item in meshRendererList)
        {
            originShaderList.Add(item.materials[0].shader);
        }
	}
	
    void OnTriggerEnter(Collider other)
    {
        Role role = other.GetComponent<Role>();
        if (role != null)
        {
            role.GrassID = id;
            if (role != GameMain.Instance.localPlayerActor)
            {
                // The id was just assigned, so this compares the new patch with the local
                // player's. A role entering patch 3 while the local player is in patch 3 is shown
                // translucent. If the local player is in no patch (-1), the role is hidden.
                if (role.GrassID != GameMain.Instance.localPlayerActor.GrassID)
                {
                    role.actor.SetShader(EnumDisplayType.InVisible);
                    role.roleInfo.gameObject.SetActive(false);
                    role.shadow.SetActive(false);
                }
                else 
                {
                    role.actor.SetShader(EnumDisplayType.Translucent);
                    // The info label comes back only if the role's own isShowRoleInfo allows it.
                    role.roleInfo.gameObject.SetActive(role.isShowRoleInfo);
                    role.shadow.SetActive(true);
                }
            }
            else
            {
                role.actor.SetShader(EnumDisplayType.Translucent);
                role.roleInfo.gameObject.SetActive(true);
                role.shadow.SetActive(true);

                if (GetComponent<MeshRenderer>() != null)
                {
                    gameObject.GetComponent<MeshRenderer>().materials[0].shader = GameMain.Instance.translucentShader;
                }
                foreach (var item in meshRendererList)
                {
                    item.materials[0].shader = GameMain.Instance.translucentShader;
                }
                //(遍历玩家角色列表，显示同草丛玩家角色信息UI)
                foreach (var item in GameMain.Instance.serverPlayerActorDict.Values)
                {
                    if (item != null)
                    {
                        // Only roles with the same GrassID are revealed; roles in other patches
                        // keep their current state.
                        if (item.GrassID == role.GrassID)
                        {
                            item.actor.SetShader(EnumDisplayType.Translucent);
                            item.roleInfo.gameObject.SetActive(item.isShowRoleInfo);
                            item.shadow.SetActive(true);
                        }
                    }
                    else
                    {
                        Debug.LogError("playerRole is null");
                    }
                }
                // Null AI entries are skipped without logging, unlike the player loop above.
                foreach (var item in GameMain.Instance.aiActorDict.Values)
                {
                    if (item != null && item.GrassID == role.GrassID)
                    {
                        item.actor.SetShader(EnumDisplayType.Translucent);
                        item.roleInfo.gameObject.SetActive(item.isShowRoleInfo);
                        item.shadow.SetActive(true);
                    }
                }

            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        Role role = other.GetComponent<Role>();
        if (role != null)
        {
            // -1 marks a role that is in no patch. A role that leaves is always made fully visible
            // with its shadow.
            role.GrassID = -1;
            role.actor.SetShader(EnumDisplayType.Visibile);
            role.shadow.SetActive(true);
            if (role != GameMain.Instance.localPlayerActor)
            {
                role.roleInfo.gameObject.SetActive(role.isShowRoleInfo);
            }
            else
            {
                if (GetComponent<MeshRenderer>() != null)
                {
                    gameObject.GetComponent<MeshRenderer>().materials[0].shader = originShader;
                }
                // index walks originShaderList in step with meshRendererList, so Start must have
                // run before any exit.
                int index = 0;
                foreach (var item in meshRendererList)
                {
                    item.materials[0].shader = originShaderList[index];
                    index++;
                }
                //(遍历角色列表，隐藏草丛中角色信息UI，显示草丛外角色信息UI)
                foreach (var item in GameMain.Instance.serverPlayerActorDict.Values)
                {
                    if (item != null)
                    {
                        // Any role with a patch id is hidden, including roles still inside the
                        // patch the local player just left.
                        if (item.GrassID != -1)
                        {
                            item.actor.SetShader(EnumDisplayType.InVisible);
                            item.roleInfo.gameObject.SetActive(false);
                            item.shadow.SetActive(false);
                        }
                        else
                        {
                            // Roles outside grass keep their shader here; only their info label
                            // and shadow are restored.
                            item.roleInfo.gameObject.SetActive(item.isShowRoleInfo);
                            item.shadow.SetActive(true);
                        }
                    }
                }
                foreach (var item in GameMain.Instance.aiActorDict.Values)
                {
                    if (item != null)
                    {
                        if (item.GrassID != -1)
                        {
                            item.actor.SetShader(EnumDisplayType.InVisible);
                            item.roleInfo.gameObject.SetActive(false);
                            item.shadow.SetActive(false);
                        }
                        else
                        {
                            item.roleInfo.gameObject.SetActive(item.isShowRoleInfo);
                            item.shadow.SetActive(true);
                        }
                    }
                }
            }
        }
    }
	void Update () {
	
	}
}
