using System;
using UnityEngine;
using CUDLR;

public static class GameObjectRoutes {
	// MARK: object routes

	/// Callback for listing all the game objects in the scene.
	[Route("^/object/list.json$", "(GET|HEAD)", runOnMainThread: true)]
	public static void ListGameObjects(RequestContext context) {
		string json = "[";
		var objs = UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		foreach (var obj in objs) {
			// Backslashes are escaped before quotes, so the backslash added for a quote is not
			// itself doubled.
			json += string.Format("\"{0}\", ", obj.name.Replace("\\", "\\\\").Replace("\"", "\\\""));
		}
		// Strips the trailing ", " after the last name; with no objects the result is "[]".
		json = json.TrimEnd(new char[]{',', ' '}) + "]";
		context.Response.WriteString(json, "application/json");
	}
}
