/*
 * Backs one button in an item spawn list: it renders the item's icon on first request and matches
 * search text against the button's tags.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class spawnButtonScript : MonoBehaviour
{
	public void MakeIcon()
	{
		if (this.hasIcon)
		{
			return;
		}
		this.hasIcon = true;
		this.icon.sprite = mainscript.CaptureIcon(itemdatabase.s.Item(this.id));
	}

	public bool MatchFilter(string _filter)
	{
		for (int i = 0; i < this.searchtags.Count; i++)
		{
			// Case-insensitive substring match; a match on any one tag is enough.
			if (this.searchtags[i].Contains(_filter, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	private void OnDestroy()
	{
		// The captured sprite is destroyed along with the button when hasIcon is set.
		if (this.hasIcon)
		{
			UnityEngine.Object.Destroy(this.icon.sprite);
		}
	}

	public int id;

	public Image icon;

	public TextMeshProUGUI text;

	public Button button;

	public List<string> searchtags = new List<string>();

	public bool hasIcon;
}
