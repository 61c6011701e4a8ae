/*
 * A list of CellHolder values with copy, empty and capacity constructors.
 */
using System.Collections.Generic;
using UnityEngine;

public class RouteList : List<CellHolder>
{
	public RouteList(RouteList collection) : base(collection) {}
	public RouteList() : base() {}
	public RouteList(int capacity) : base(capacity) {}
}
