/*
 * Carries only a flyThrough flag, false by default, and has no behaviour of its own.
 */
using UnityEngine;

//命中此物品時 將進行設定
public class Blocker : MonoBehaviour
{
    public bool flyThrough = false;
}
