/*
 * Records a movement route, a RouteList of CellHolder points, for each element, using a pool of
 * ElementRouteData objects allocated up front. An entry is taken from the pool the first time
 * addRoutePoint sees an element, and it is appended to the map list. Pop and remove take entries
 * out of that list, but only Clear makes pool entries reusable, by rewinding the pool index.
 * _count tracks the number of entries in the map list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
public sealed class ElementRouteMap
{
    /// <summary>
    /// The pool starts with 81 entries, and 81 is also the initial point capacity of each route;
    /// the pool grows one entry at a time beyond that.
    /// </summary>
    private const int CAPACITY = 81;

    /// <summary>
    /// Kept equal to the map list's size by every add and remove below.
    /// </summary>
    private int _count;
    private int _elementRoutePoolIndex;
    private List<ElementRouteData> _elementRouteMap = new List<ElementRouteData>(CAPACITY);
    private List<ElementRouteData> _elementRoutePool = new List<ElementRouteData>(CAPACITY);
    public ElementRouteMap()
    {
        addElementRoute(CAPACITY);

    }

    private void addElementRoute(int count)
    {
        for (int i = 0; i < count; i++)
        {
            _elementRoutePool.Add(new ElementRouteData());
        }
    }

    public int Count()
    {
        return _count;
    }

    public void Clear()
    {
        _elementRouteMap.Clear();
        // Rewinding the index recycles all pooled entries; their stale element and points are
        // overwritten only when reused, so routes held by callers must not be kept past Clear.
        _elementRoutePoolIndex = 0;
        _count = 0;
    }

    public ElementRouteData getElementRoute(int index)
    {
        return _elementRouteMap[index];
    }

    /// <summary>
    /// Removes and returns the oldest entry, or null when empty. RemoveAt(0) shifts the remaining
    /// entries down, and the pool slot is not freed until Clear.
    /// </summary>
    public ElementRouteData PopElementRoute()
    {
        ElementRouteData elementRoute = null;
        if (_count > 0)
        {
            elementRoute = _elementRouteMap[0];
            _elementRouteMap.RemoveAt(0);
            _count--;
        }
        return elementRoute;
    }

    public Boolean RemoveElementRoute(IElement element)
    {
        bool removed = false;
        ElementRouteData routeToRemove = null;
        foreach (ElementRouteData route in _elementRouteMap)
        {
            if (route.element == element)
            {
                routeToRemove = route;
                break;
            }
        }
        if (routeToRemove != null)
        {
            removed = _elementRouteMap.Remove(routeToRemove);
            if (removed)
            {
                _count--;
            }
        }

        return removed;
    }

    public void RemoveElementRouteAt(int index)
    {
        if (_count > 0)
        {
            // An index at or beyond the count is silently ignored.
            if (index < _count)
            {
                _elementRouteMap.RemoveAt(index);
                _count--;
            }
        }
    }

    public void addRoutePoint(IElement element)
    {
        // Records the element's current holder as the next point of its route.
        addRoutePoint(element, element.Holder);
    }

    public void addRoutePoint(IElement element, CellHolder point)
    {
        // Creates the element's route entry if it has none yet.
        ElementRouteData elementRoute = getElementRoute(element);
        if (elementRoute != null)
        {
            elementRoute.route.Add(point);
        }
    }

    private ElementRouteData getElementRoute(IElement element)
    {
        ElementRouteData elementRoute = null;
        foreach (ElementRouteData route in _elementRouteMap)
        {
            // IElement comparison is by reference and the search is linear over all current
            // routes.
            if (route.element == element)
            {
                elementRoute = route;
                break;
            }
        }
        if (elementRoute == null)
        {
            // Grows the pool when more distinct elements than pooled entries are seen since the
            // last Clear; for example, the 82nd element adds one entry.
            if (_elementRoutePoolIndex >= _elementRoutePool.Count())
            {
                addElementRoute(1);
            }
            elementRoute = _elementRoutePool[_elementRoutePoolIndex];
            _elementRoutePoolIndex++;
            elementRoute.element = element;
            // Clears points left over from the entry's previous use.
            elementRoute.route.Clear();
            _elementRouteMap.Add(elementRoute);
            _count++;
        }
        return elementRoute;
    }

    public bool Contains(IElement element)
    {
        bool contains = false;
        foreach (ElementRouteData route in _elementRouteMap)
        {
            if (route.element == element)
            {
                contains = true;
                break;
            }
        }
        return contains;
    }

    public class ElementRouteData
    {
        public IElement element;
        public RouteList route = new RouteList(CAPACITY);
    }
}
