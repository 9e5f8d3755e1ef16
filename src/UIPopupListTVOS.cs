/*
 * Subclass of NGUI's UIPopupList that exposes its label list and its hover, press, select and
 * click handlers through wrappers, so other input code can drive the popup directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopupListTVOS : UIPopupList {
    public List<UILabel> labelList {
        get {
            return this.mLabelList;
        }
    }

    public void DoOnItemHover(GameObject go, bool isOver)
    {
        base.OnItemHover(go, isOver);
    }

    public void DoOnItemPress(GameObject go, bool isPressed)
    {
        base.OnItemPress(go, isPressed);
    }

    protected void DoOnSelect(bool isSelected)
    {
        base.OnSelect(isSelected);
    }
    public void DoOnClick()
    {
        base.OnClick();
    }
    protected override void OnDoubleClick() {
        base.OnDoubleClick();
    }
}
