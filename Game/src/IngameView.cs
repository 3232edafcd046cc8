/*
 * Defines a view whose show, hide and refresh overrides all do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TinyRoar.Framework;

public class IngameView : View
{
    public override void onShow()
    {
	}

    public override void onHide()
    {
	}

    public override void onRefresh()
    {
	}
}
