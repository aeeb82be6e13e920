/*
 * Zone components model the areas of a level and how they link. In Start, each Zone gathers its
 * nested zones and the doors beneath it, assigns itself as each door's Zone, and turns EndString
 * from a key into localized text; other code registers actors and item lists with it, and the Play
 * methods fire the registered trick items. In Start, ZoneController collects every object tagged
 * "Zone" into a static list. It then links each zone to the zone owning each usable door's LinkTo
 * target, forming the neighbor graph.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zone : MonoBehaviour
{
    public string NameString;
    public string EndString;

    public Alerter Alerter;
    public float HeightDelta = 0f;
    internal float PlayLeft;
    internal float PlayRight;

    List<Zone> Children = new List<Zone>();
    internal List<Zone> Neighbors = new List<Zone>();

    List<Actor> Actors = new List<Actor>();

    internal List<Item> NoticeOnEnterItems = new List<Item>();
    internal List<Item> NoticeWhenNearItems = new List<Item>();
    internal List<Item> NotifyOnPawnEnter = new List<Item>();

    internal List<TrickItem> ZoneEnter = new List<TrickItem>();
    internal List<TrickItem> ZoneLeave = new List<TrickItem>();

    internal List<SearchItem> ZoneEnterSearch = new List<SearchItem>();
    internal List<SearchItem> ZoneLeaveSearch = new List<SearchItem>();

    internal List<Door> Doors = new List<Door>();

    internal float Cost;
    internal Zone Previous;
    public bool ExitZone = false;

    public Texture BubbleIcon;

    void Start()
    {
        Zone[] childZones = gameObject.GetComponentsInChildren<Zone>();
        // Starts at 1 because GetComponentsInChildren searches the object itself first, so index 0
        // is this zone.
        for (int i = 1; i < childZones.Length; i++)
        {
            Children.Add(childZones[i]);
        }

        Door[] childDoors = gameObject.GetComponentsInChildren<Door>();
        for (int i = 0; i < childDoors.Length; i++)
        {
            Doors.Add(childDoors[i]);
            childDoors[i].Zone = this;
        }

        // Replaces the key with its localized text, so the strings must be loaded before this
        // runs; an unknown key becomes empty.
        EndString = LocalizationManager.GetString(EndString);
    }

    public void PlayItemsZoneEnter()
    {
        foreach (TrickItem item in ZoneEnter)
        {
            item.PlayZoneEnter();
        }
    }

    public void PlayItemsZoneLeave()
    {
        foreach (TrickItem item in ZoneLeave)
        {
            item.PlayZoneLeave();
        }
    }

    public void AddPlayOnLeaveItem(TrickItem item)
    {
        ZoneLeave.Add(item);
    }

    public void AddPlayOnEnterItem(TrickItem item)
    {
        ZoneEnter.Add(item);
    }

    public void AddPlayOnLeaveItem(SearchItem item)
    {
        ZoneLeaveSearch.Add(item);
    }

    public void AddPlayOnEnterItem(SearchItem item)
    {
        ZoneEnterSearch.Add(item);
    }

    public void AddOnEnterItem(Item item)
    {
        NoticeOnEnterItems.Add(item);
    }

    public void RemoveOnEnterItem(Item item)
    {
        NoticeOnEnterItems.Remove(item);
    }

    public void AddOnNearItem(Item item)
    {
        NoticeWhenNearItems.Add(item);
    }

    public void RemoveOnNearItem(Item item)
    {
        NoticeWhenNearItems.Remove(item);
    }

    public void AddActor(Actor actor)
    {
        Actors.Add(actor);
    }

    public void RemoveActor(Actor actor)
    {
        Actors.Remove(actor);
    }

    public void AddNeighbor(Zone neighbor)
    {
        Neighbors.Add(neighbor);
    }

    internal void SetPlayLeft(float delta)
    {
        // Play bounds are measured from the zone's own x, e.g. at x=10, SetPlayLeft(3) gives 7 and
        // SetPlayRight(3) gives 13.
        PlayLeft = transform.position.x - delta;
    }

    internal void SetPlayRight(float delta)
    {
        PlayRight = transform.position.x + delta;
    }
}

public class ZoneController : MonoBehaviour
{
    public static List<Zone> Zones = new List<Zone>();

    void Start()
    {
        GameObject[] zoneObjects = GameObject.FindGameObjectsWithTag("Zone");
        // The list is static, so it is cleared to drop zones from an earlier scene.
        Zones.Clear();

        for (int i = 0; i < zoneObjects.Length; i++)
        {
            Zones.Add(zoneObjects[i].GetComponent<Zone>());
        }

        for (int i = 0; i < Zones.Count; i++)
        {
            Door[] doors = Zones[i].GetComponentsInChildren<Door>();
            for (int j = 0; j < doors.Length; j++)
            {
                // A locked door still counts when TemporalLock is set.
                if (!doors[j].Locked || doors[j].TemporalLock)
                {
                    if (doors[j].LinkTo != null)
                    {
                        // The neighbor is the Zone on the parent of the linked door. Neighbors are
                        // added once per door, so two doors into one zone add it twice, and a link
                        // is one-way unless a door on the other side links back.
                        Zone neighbor = doors[j].LinkTo.transform.parent.GetComponent<Zone>();
                        Zones[i].AddNeighbor(neighbor);
                    }
                }
            }
        }
    }
}
