/*
 * Subclass of ConfigurableObject that adds no members of its own.
 */
using UnityEngine;

public class PlayerConfigurable : ConfigurableObject {
  
}
