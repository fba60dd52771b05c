/*
 * Declares Block as a subclass of Part that adds no members of its own.
 */
using UnityEngine;

public class Block : Part {
	
}
