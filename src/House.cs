/*
 * Hides a building's roof while the local player is inside its trigger, recording the building ids
 * the player is in on houseIDList. Paired buildings name each other in brotherIDList. Leaving one
 * of a pair keeps the roof hidden while the player is still inside a brother building.
 */
using UnityEngine;
using System.Collections.Generic;

public class House : MonoBehaviour {

    public GameObject roof;//屋顶
    public int id;//自己的建筑ID
    public List<int> brotherIDList = new List<int>();//兄弟建筑的id列表（成对的建筑布局，用NavMeshObstacle代替墙体）,能与兄弟建筑同时存在于页面中，屋顶显示。


    void OnTriggerEnter(Collider other)
    {
        Role role = other.GetComponent<Role>();
        if (role != null)
        {
            if (role == GameMain.Instance.localPlayerActor)
            {
                // Add does not check for an existing entry, and the exit handler removes one
                // occurrence.
                GameMain.Instance.localPlayerActor.houseIDList.Add(id);

                //进房间，屋顶取消显示
                if (roof != null)
                {
                    roof.SetActive(false);
                }
            }
        }
    }


    void OnTriggerExit(Collider other)
    {
        Role role = other.GetComponent<Role>();
        if (role != null)
        {
            if (role == GameMain.Instance.localPlayerActor)
            {
                if (GameMain.Instance.localPlayerActor.houseIDList.Contains(id))
                {
                    GameMain.Instance.localPlayerActor.houseIDList.Remove(id);
                }
                if (brotherIDList.Count == 0)
                {
                    //出房间，屋顶自动回复显示
                    if (roof != null)
                    {
                        roof.SetActive(true);
                    }
                }
                else
                {
                    // isExist stays true only if the player is in no brother building. For
                    // example, leaving building 5 with brothers [6] while still inside 6 keeps the
                    // roof hidden.
                    bool isExist = true;
                    foreach (var item in brotherIDList)
                    {
                        if (GameMain.Instance.localPlayerActor.houseIDList.Contains(item))
                        {
                            isExist = false;
                            break;
                        }
                    }

                    if (roof != null)
                    {
                        roof.SetActive(isExist);
                    }
                }
            }
        }
    }
}
