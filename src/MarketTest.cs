/*
 * Defines a component whose OnGUI handler is empty and draws nothing.
 */
using UnityEngine;

public class MarketTest : MonoBehaviour
{
    void OnGUI()
    { 
    }
}
