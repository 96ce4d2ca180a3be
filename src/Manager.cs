/*
 * Base for screen scripts. Enabling one refreshes its localized text through UpdateStrings, and
 * the panel hooks do nothing by default.
 */
using UnityEngine;

public abstract class Manager : MonoBehaviour
{
	public virtual void OnEnable()
	{
		UpdateStrings();
	}
	
	public virtual void OnDisable()
	{
	}
	
	public virtual void OnPanelAppear()
	{
	}
	
	public virtual void OnPanelDisappear()
	{
	}
	
	public abstract void UpdateStrings();
}
