// Stand-in for the Kochava SDK's Kochava.Tracker and Kochava.Event: only what the game calls. It accepts every event: keeps
// it in Tracker.SentEvents (stand-in only) and logs one line.
using System.Collections.Generic;
using UnityEngine;

namespace Kochava
{
	public enum EventType
	{
		Purchase,
	}

	public class Event
	{
		public string name;
		public float price;
		public string currency;

		public EventType type { get; private set; }
		public string googlePlayReceiptJson { get; private set; }
		public string googlePlayReceiptSignature { get; private set; }

		public Event(EventType type)
		{
			this.type = type;
		}

		public void setReceiptFromGooglePlayStore(string receiptJson, string receiptSignature)
		{
			googlePlayReceiptJson = receiptJson;
			googlePlayReceiptSignature = receiptSignature;
		}
	}

	public static class Tracker
	{
		// Stand-in only: every event sent, in order.
		public static readonly List<Event> SentEvents = new List<Event>();

		public static void SendEvent(Event kochavaEvent)
		{
			SentEvents.Add(kochavaEvent);
			Debug.Log("Kochava event " + kochavaEvent.type + ": " + kochavaEvent.name + " " + kochavaEvent.price + " " + kochavaEvent.currency);
		}
	}
}
