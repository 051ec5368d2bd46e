/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour {

    void Start() {

    }

    void Update() {

    }

}
