/*
 * Static title, description and sprite, shared by every reader of this class.
 */
using System;
using UnityEngine;

public class NativeBannerData
{
    #region Banner自有广告配置

    //标题、描述、图片资源src
    public static String _title, _doc;
    public static Sprite _icon;

    #endregion
}
