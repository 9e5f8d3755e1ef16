/*
 * An empty marker component with no fields or behaviour of its own.
 */
using UnityEngine;

public class UIDefaultPage : MonoBehaviour {

}
