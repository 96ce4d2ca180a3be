/*
 * Loading popover with no labels, so its UpdateStrings does nothing.
 */
using UnityEngine;

public class LoadingPopoverManager : Manager
{
    public override void UpdateStrings()
    {        
    }
}
