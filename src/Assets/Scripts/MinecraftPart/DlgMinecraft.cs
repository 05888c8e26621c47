/*
 * Builds and runs the Minecraft stage window. The constructor registers the UI package and calls
 * Init at once, which clones the "Inventory" prefab under the scene's Canvas. Bind then makes sure
 * that clone has an Inventory component and hands it to a TerrainModifier. The back button closes
 * the window, destroys the clone and switches to the public stage game part. Bind has an effect
 * only while the clone exists, so it must run after construction and before the back button is
 * pressed.
 */
using MinecraftMap;
using NdGui;
using NGUIWinManager;
using UnityEngine;

namespace MinecraftStage
{
    [Window("DlgMinecraft")]
    public class DlgMinecraft : WindowBase<GComponent>
    {
        /// <summary>
        /// Holds the loaded prefab first and then its scene clone. It stays null when there is no
        /// Canvas or no prefab, and then Bind does nothing.
        /// </summary>
        private GameObject _inventoryUI;

        public DlgMinecraft()
        {
            mPackageName = "Minecraft";
            mPackagePath = "minecraft/minecraft";
            mComponentName = "DlgMinecraft";
            IsSingle = true;
            mFillType = 1;

            UIPackage.AddPackage(mPackagePath);
            // Called from the constructor, so the inventory UI is created once for each window
            // instance, not on each show.
            Init();
        }
        
        
        public void Bind(TerrainModifier terrainModifier)
        {
            // If either object is missing, the call is a no-op and terrainModifier.inv is left
            // unchanged.
            if (terrainModifier != null && _inventoryUI != null)
            {
                var inventory = _inventoryUI.GetComponent<Inventory>();
                if (inventory == null)
                {
                    inventory = _inventoryUI.AddComponent<Inventory>();
                }
                terrainModifier.inv = inventory;
            }
        }
        
        public override void Init()
        {
            var rootObject = GameObject.Find("Canvas");
            if (rootObject != null)
            {
                _inventoryUI = Resources.Load<GameObject>("Inventory");
                if (_inventoryUI != null)
                {
                    // Replaces the field with the clone, so the prefab asset itself is never
                    // parented or destroyed.
                    _inventoryUI = Object.Instantiate(_inventoryUI);
                    // Passing false keeps the prefab's local layout under the Canvas instead of
                    // preserving its world position.
                    _inventoryUI.transform.SetParent(rootObject.transform, false);
                }
            }
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnHide()
        {
        }

        public override void OnShow()
        {
        }

        public override void Realse()
        {
        }

        protected override void InitWidget()
        {
            GButton btnBack = ui.GetChild("btn_back").asButton;
            btnBack.onClick.Add(OnClickBack);
        }

        protected override void OnAddListener()
        {
        }

        protected override void OnRemoveListener()
        {
        }

        protected override void RealseWidget()
        {
        }

        private void OnClickBack()
        {
            WindowManager.Instance.CloseWindow("DlgMinecraft");

            // The inventory is parented to the Canvas, not to this window's UI, so it is destroyed
            // separately here.
            if (_inventoryUI != null)
            {
                Object.Destroy(_inventoryUI);
                _inventoryUI = null;
            }

            GameProcess.GameProcessor.Instance.PartsMgr.ChangeGamePart("GamePart_PublicStage", null);
        }
    }
}
