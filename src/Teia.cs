/*
 * An empty component: its Start and Update do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class Teia : MonoBehaviour
{
    void Start ()
    {
    }

    void Update ()
    {

    }
}
