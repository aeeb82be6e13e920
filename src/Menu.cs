/*
 * An empty MonoBehaviour that InGameMenu and MainMenu derive from, giving them a common type.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
}
