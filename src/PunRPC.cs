using UnityEngine;
using System;

/// <summary>
/// Marks methods that can be called as RPCs.
/// </summary>
public class PunRPC : System.Attribute
{
}
