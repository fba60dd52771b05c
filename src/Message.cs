/*
 * Holds a named list of delegates that Send runs through EventDelegate.Execute.
 */
using UnityEngine;
using System.Collections.Generic;

public class Message : MonoBehaviour {

	public string messageName;

     public List<EventDelegate> list = new List<EventDelegate>();

     public void Send() { EventDelegate.Execute( list ); }

}
