/*
 * Names the nine entity kinds as a serializable enum, with Pan first at zero.
 */
using System;

[Serializable]
public enum EntityType 
{
    Pan, Freeform, Circle, Rectangle, Joint, Spring, Explode, Edit, Tutorial
}
