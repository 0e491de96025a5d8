/*
 * Declares an empty MonoBehaviour named Talker with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class Talker : MonoBehaviour 
{
}
