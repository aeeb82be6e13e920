/*
 * Base hook; subclasses override OnSearchItemUsed to react to search items.
 */
using UnityEngine;

public class SearchBehavior : MonoBehaviour
{
    internal virtual void OnSearchItemUsed(SearchItem searchItem)
    {
    }
}
