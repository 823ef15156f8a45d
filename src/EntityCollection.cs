/*
 * Holds one EntityType value as a field on a component.
 */
using UnityEngine;

public class EntityCollection : MonoBehaviour
{
    #region Properties
    public EntityType Type;
    #endregion
}
