/*
 * Swaps UI art to match the player's current language tag, read from
 * Main.Instance.GamePlayer.LanguageTag on every call. Sprites come from one texture per language,
 * addressed as "texture@sprite". Whole prefabs come from per-language variants under
 * UIPrefabs/LanguageUI, and the loaded prefab takes the place of an existing Transform. Both
 * methods hand the built path to ResourcesLoadBridge and do their work in its callback. A lazily
 * created shared instance is exposed through Instance.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 通用方法
/// </summary>
public class CommonFunction  {

    /// <summary>
    /// Backing field for Instance; it stays null until Instance is first read.
    /// </summary>
    private static CommonFunction _instance;

    public CommonFunction()
    {

    }

    public static CommonFunction Instance
    {
        get
        {
            // The instance is created on first access, and later reads return that same object.
            if (_instance == null)
            {
                _instance = new CommonFunction();
            }
            return _instance;
        }
    }

	//切换语言，更换图片
	public void LanguageChangeSprite(string spriteName,Image img)
    {
		// English's texture is the starting value and also the default, so an unlisted tag falls
		// back to English art.
		string spriteTexName = "Textures/language01";
		switch (Main.Instance.GamePlayer.LanguageTag)
		{
		case Player.LanguageTagEnum.ZH:
			spriteTexName = "Textures/language00";
			break;
		case Player.LanguageTagEnum.EN:
            spriteTexName = "Textures/language01";
			break;
		case Player.LanguageTagEnum.ESP:
			spriteTexName = "Textures/language02";
			break;
		case Player.LanguageTagEnum.FRA:
			spriteTexName = "Textures/language03";
			break;
		case Player.LanguageTagEnum.GER:
			spriteTexName = "Textures/language04";
			break;
		case Player.LanguageTagEnum.JPN:
			spriteTexName = "Textures/language05";
			break;
		case Player.LanguageTagEnum.KOR:
			spriteTexName = "Textures/language06";
			break;
		case Player.LanguageTagEnum.POR:
			spriteTexName = "Textures/language07";
			break;
		case Player.LanguageTagEnum.RUS:
			spriteTexName = "Textures/language08";
			break;	
		case Player.LanguageTagEnum.TW:
			spriteTexName = "Textures/language09";
			break;
		case Player.LanguageTagEnum.ID:
			spriteTexName = "Textures/language10";
			break;
		case Player.LanguageTagEnum.ITA:
			spriteTexName = "Textures/language11";
			break;
		case Player.LanguageTagEnum.MAS:
			spriteTexName = "Textures/language12";
			break;
		case Player.LanguageTagEnum.THA:
			spriteTexName = "Textures/language13";
			break;
		case Player.LanguageTagEnum.VIE:
			spriteTexName = "Textures/language14";
			break;
		default:
            spriteTexName = "Textures/language01";
            break;
        }
        // The load key joins the language texture and the sprite name with "@", e.g. ZH with
        // "PlayBtn" gives "Textures/language00@PlayBtn".
        ResourcesLoadBridge.LoadSprite(spriteTexName + "@" + spriteName, (Sprite sp , object[] obj )=> {
            // Unity's object bool check fails on a null or destroyed sprite, so a failed load
            // leaves the image's current sprite in place.
            if (sp)
            {
                img.sprite = sp;
            }
		});
                    // 除了free按钮，转换语言的按钮大小不变
                if( img.name!="FreeBtn")
                {
                // Resizes the image's RectTransform to the assigned sprite's pixel size.
                img.SetNativeSize();    
                }
    }

	//更换预制体
	public void LanguageChangePrefab(Transform tran, string atlasName)
	{
		//预制体路径
		string remarkPrefabName = "UIPrefabs/LanguageUI/";
		//判断当前语言
		switch (Main.Instance.GamePlayer.LanguageTag)
		{
		// Chinese uses the "_CN" suffix rather than the enum name, so a prefab for atlas "Tip" is
		// "UIPrefabs/LanguageUI/Tip_CN".
		case Player.LanguageTagEnum.ZH:
			remarkPrefabName = remarkPrefabName + atlasName + "_CN";
			break;
		case Player.LanguageTagEnum.EN:
			remarkPrefabName = remarkPrefabName + atlasName + "_EN";
			break;
		case Player.LanguageTagEnum.ESP:
			remarkPrefabName = remarkPrefabName + atlasName + "_ESP";
			break;
		case Player.LanguageTagEnum.FRA:
			remarkPrefabName = remarkPrefabName + atlasName + "_FRA";
			break;
		case Player.LanguageTagEnum.GER:
			remarkPrefabName = remarkPrefabName + atlasName + "_GER";
			break;
		case Player.LanguageTagEnum.JPN:
			remarkPrefabName = remarkPrefabName + atlasName + "_JPN";
			break;
		case Player.LanguageTagEnum.KOR:
			remarkPrefabName = remarkPrefabName + atlasName + "_KOR";
			break;
		case Player.LanguageTagEnum.POR:
			remarkPrefabName = remarkPrefabName + atlasName + "_POR";
			break;
		case Player.LanguageTagEnum.RUS:
			remarkPrefabName = remarkPrefabName + atlasName + "_RUS";
			break;	
		case Player.LanguageTagEnum.TW:
			remarkPrefabName = remarkPrefabName + atlasName + "_TW";
			break;
		case Player.LanguageTagEnum.ID:
			remarkPrefabName = remarkPrefabName + atlasName + "_ID";
			break;
		case Player.LanguageTagEnum.ITA:
			remarkPrefabName = remarkPrefabName + atlasName + "_ITA";
			break;
		case Player.LanguageTagEnum.MAS:
			remarkPrefabName = remarkPrefabName + atlasName + "_MAS";
			break;
		case Player.LanguageTagEnum.THA:
			remarkPrefabName = remarkPrefabName + atlasName + "_THA";
			break;
		case Player.LanguageTagEnum.VIE:
			remarkPrefabName = remarkPrefabName + atlasName + "_VIE";
			break;
		// An unlisted tag leaves the path as the bare folder, without atlasName or suffix.
		default:
			break;
		}
		//加载预制体
		ResourcesLoadBridge.LoadPrefab(remarkPrefabName, (GameObject gameObj, object[] obj) => {
			//重新赋值位置
			gameObj.transform.parent = tran.parent;
			// The local position is set after reparenting, so the new object sits where tran sat
			// within the same parent.
			gameObj.transform.localPosition = tran.localPosition;
			// Scale is reset to one rather than copied from tran, and the old object is destroyed
			// only after its position has been read.
			gameObj.transform.localScale = Vector3.one;
			//重命名
			gameObj.name = "Remark";
			//移除之前的tran
			GameObject.Destroy(tran.gameObject);
		});

	}
}
