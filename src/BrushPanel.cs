/*
 * Fills two grids with pooled BrushUIWidget entries built from the editor manager's configs. It
 * tracks the single selected widget and opens the skin panel for it. It also keeps a shopping list
 * of skins, one entry per ID, with its count shown on a label. A LevelTypeAlter event, and Start,
 * reset the selection and the tweens and rebuild the list. ShoppingSucceed drops bought items.
 * RestoreSkin reverts every unowned skin in the list to its brush type's default and empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility;
using Excel2Json;

public class BrushPanel : MonoBehaviour
{
    /// <summary>
    /// Replaced on each LevelTypeAlter by the manager's list object itself, so lookups in
    /// GetDefConfig see the manager's current entries.
    /// </summary>
    private List<CustomEditorLevelManager.UseSkinConfig> configs = new List<CustomEditorLevelManager.UseSkinConfig>();

    public GameObject partWidget;

    public UIGrid partRoot;
    public UIGrid fixationRoot;

    public UILabel shoppingCountLabel;
    /// <summary>
    /// AddShopping keeps at most one entry per ID.
    /// </summary>
    public List<ShopConfig> shopping = new List<ShopConfig>();

    public TweenPosition brushPart;
    public TweenPosition fixationPart;

    public GameObject skinButton;
    public TweenPosition skinButtonTween;

    /// <summary>
    /// Toggled by AlaterPartState and forced back to false on each level type change, so both part
    /// tweens start from their "from" side.
    /// </summary>
    private bool isBrushState;

    public BrushUIWidget currSelcetWidget;
    public LevelSkinPanel skinPanel;

    public void Awake()
    {
        EventManager.Instance.AddEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
        EventManager.Instance.AddEventListener(EventID.ShoppingSucceed, ShoppingSucceed);
    }

    private void Start()
    {
        // Builds the list once at start, the same way a LevelTypeAlter event would.
        LevelTypeAlter();
    }

    public void OnDestroy()
    {
        // The pool is keyed by the prefab's name, the same key InstanceWidget uses for DormantPool
        // and Acquire.
        ObjectPoolManager.Instance.ClosePool(partWidget.name);
        EventManager.Instance.RemoveEventListener(EventID.LevelTypeAlter, LevelTypeAlter);
        EventManager.Instance.RemoveEventListener(EventID.ShoppingSucceed, ShoppingSucceed);
    }

    public void ClickSkinPanel()
    {
        if (currSelcetWidget == null)
        {
            return;
        }
        skinPanel.ShowSkinPanel(currSelcetWidget.useConfig.editirLevelConfig, currSelcetWidget.useConfig.skinConfig, CustomEditorLevelManager.instance.LevelType);
    }

    private void ShoppingSucceed(params object[] data)
    {
        // data[0] must be a ShopConfig. Only the first entry with a matching ID is removed, and
        // the label is refreshed only when one is found.
        ShopConfig shop = (ShopConfig)data[0];
        for (int i = 0; i < shopping.Count; i++)
        {
            if (shopping[i].ID == shop.ID)
            {
                shopping.RemoveAt(i);
                AlaterShoppingCount();
                break;
            }
        }
    }

    private void LevelTypeAlter(params object[] data)
    {
        isBrushState = false;
        // Clearing the selection also plays the skin button tween in reverse.
        SelectWidget(null);
        brushPart.ResetToBeginning();
        fixationPart.ResetToBeginning();
        // Resetting the tweens does not move the transforms, so both parts are snapped to their
        // start positions here.
        brushPart.transform.localPosition = brushPart.from;
        fixationPart.transform.localPosition = fixationPart.from;
        configs = CustomEditorLevelManager.instance.configs;

        InstanceWidget();
    }

    public void CloseShoping()
    {
        shopping.Clear();
        AlaterShoppingCount();
    }

    private void InstanceWidget()
    {
        // Earlier widgets are put to sleep before reacquiring, so a rebuild does not leave stale
        // entries next to the new ones.
        ObjectPoolManager.Instance.DormantPool(partWidget.name);

        for (int i = 0; i < configs.Count; i++)
        {
            Transform parent = null;

            // noBrush 1 goes under partRoot, and any other value, for example 0, goes under
            // fixationRoot.
            if (configs[i].editirLevelConfig.noBrush == 1)
            {
                parent =  partRoot.transform;
            }
            else
            {
                parent = fixationRoot.transform;
            }
            
            BrushUIWidget widget = ObjectPoolManager.Instance.Acquire(partWidget, parent) as BrushUIWidget;
            widget.ShowWidget(configs[i]);
        }
        // Asks both grids to lay out the newly acquired children.
        partRoot.repositionNow = true;
        fixationRoot.repositionNow = true;
    }

    public void SelectWidget(BrushUIWidget widget)
    {
        // The previous widget's highlight is cleared before switching. Passing null deselects and
        // hides the skin button.
        if (currSelcetWidget != null)
        {
            currSelcetWidget.CloseBj();
        }
        currSelcetWidget = widget;

        if (currSelcetWidget == null)
        {
            skinButtonTween.PlayReverse();
            return;
        }
        else
        {
            skinButtonTween.PlayForward();

            // Selecting a part switches the editor into brush mode when it is in another mode.
            if (currSelcetWidget != null && CustomEditorLevelManager.instance.currModeType != CustomEditorLevelManager.ModeType.Brush)
            {
                UIManager.Instance.GetPanelDecorator<EditorLevelPanel>(true).editorLevelPanel.BrushMode();
            }

            // The skin panel opens automatically for noBrush 0 entries. If it is already open, it
            // is refreshed for the new selection.
            if (currSelcetWidget.useConfig.editirLevelConfig.noBrush == 0 || skinPanel.gameObject.activeSelf)
            {
                ClickSkinPanel();
            }
        }
    }

    private void AlaterShoppingCount()
    {
        shoppingCountLabel.text = shopping.Count.ToString();
    }

    public void AddShopping(ShopConfig shopConfig)
    {
        // A duplicate ID is ignored and the label stays as it was.
        for (int i = 0; i < shopping.Count; i++)
        {
            if (shopping[i].ID == shopConfig.ID)
            {
                return;
            }
        }
        shopping.Add(shopConfig);
        AlaterShoppingCount();
    }

    public void DeleteShopping(ShopConfig shopConfig)
    {
        for (int i = 0; i < shopping.Count; i++)
        {
            if (shopping[i].ID == shopConfig.ID)
            {
                shopping.RemoveAt(i);
                break;
            }
        }
        // The label is refreshed even when no entry matched.
        AlaterShoppingCount();
    }

    public void ClickShop()
    {
        // The current shopping list is handed to the shop once the LevelSkin tab has opened.
        SimpleShopPanel.OpenSimpleShop(SimpleShopPanel.Tab.LevelSkin, true, delegate (SimpleShopPanel panel)
        {
            panel.ShowShopping(shopping);
        });
    }

    public void RestoreSkin()
    {
        for (int i = 0; i < shopping.Count; i++)
        {
            // extraValue[1] holds the skin ID, and extraValue[0] is matched against brushType to
            // find the default. Owned skins are kept, and for each of the others a LevelSkinAlater
            // event carries its default skin.
            int skinId = shopping[i].extraValue[1];

            if (PlayerMgr.Instance.playerItemMar.IsOwnSkin(skinId))
            {
                continue;
            }
            EditorLevelConfig defConfig = GetDefConfig(shopping[i].extraValue[0]);
            LevelSkinConfig levelSkinConfig = ConfigDataManager.Instance.GetConfigData<LevelSkinConfig>(defConfig.skinID);
            EventManager.Instance.DispatchEvent(EventID.LevelSkinAlater, new object[] { levelSkinConfig });
        }
        CloseShoping();
    }

    EditorLevelConfig GetDefConfig(int type)
    {
        for (int i = 0; i < configs.Count; i++)
        {
            if (configs[i].editirLevelConfig.brushType == type)
            {
                return configs[i].editirLevelConfig;
            }
        }
        // Falls back to a new EditorLevelConfig rather than null, so RestoreSkin can read skinID
        // without a null check.
        return new EditorLevelConfig();
    }

    public void AlaterPartState()
    {
        // Both part tweens play forward when the state turns true and in reverse when it turns
        // false, keeping them in step.
        isBrushState = !isBrushState;
        brushPart.Play(isBrushState);
        fixationPart.Play(isBrushState);
    }
}
