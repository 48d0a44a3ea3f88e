/*
 * Shows exactly one child object, picked at start by GameManager's active skin index; SetSkin
 * hides every child and then enables the one at the given index, so indices follow child order.
 */
using UnityEngine;

public class PlayerSkin : MonoBehaviour {
    GameManager gameManager;
    GameObject[] childs;

    void Start() {
        childs = new GameObject[transform.childCount];

        for (int i = 0; i < childs.Length; i++) {
            childs[i] = transform.GetChild(i).gameObject;
        }

        gameManager = GameManager.Instance;
        SetSkin(gameManager.activeSkin);
    }

    public void SetSkin(int index) {
        for (int i = 0; i < childs.Length; i++) {
            childs[i].SetActive(false);
        }

        childs[index].SetActive(true);
    }
}
