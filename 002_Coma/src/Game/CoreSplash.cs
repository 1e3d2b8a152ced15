/*
 * Shows a splash for the equipped core. OnOpenCoreSplash stores the request and starts a coroutine
 * that reads master illustration settings from JSON and fills one slot per illust entry on the
 * active panel. It then sets the core's icon and name and plays the CoreActive animation. When the
 * clip ends, OnFinished hides the view after one second and sends CoreSplashFinished. A
 * StopCoreSplash event cancels the coroutine and any pending calls and hides at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Coma.Utility;
using Coma.Data;
using Coma.OutGame;
using Coma.Game;
using Coma.Game.Event;

namespace Coma.Game
{
    public class CoreSplash : ZENMETORContainerBase
    {
        public const string CoreActive  = "CoreActive";
        public const string CoreBuff    = "CoreBuff";

        public SFXStock sfxStock;

        public enum Type
        {
            Active,
            Buff,
        }

        /// <summary>
        /// Set by OnOpenCoreSplash before LoadMasters starts; LoadMasters reads its illust list and
        /// type.
        /// </summary>
        private OpenCoreSplash splashInfo;

        private Transform activeNode;
        private Transform buffNode;

        #region Unity Messages

        public override void Initialize(bool isAdditiveUI = false)
        {

        }

        void Awake()
        {
            EventManager.Add<CloseCoreSplash>(OnCloseCoreSplash);
            EventManager.Add<StopCoreSplash>(OnStopCoreSplash);

            // Child i of each panel is the slot for illust entry i, so both panels need at least
            // as many children as the list has entries.
            activeNode = transform.Find("panel/active");
            buffNode = transform.Find("panel/buff");

            Show(false);
        }

        #endregion

        /// <summary>
        /// Toggles only the direct children and never this object, so the component stays active
        /// for Invoke and coroutines.
        /// </summary>
        private void Show(bool flag)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(flag);
            }
        }

        private void Hide()
        {
            Show(false);
        }

        private void StartAnimation(Type type)
        {
            Show(true);

            transform.ReplayTweeners();

            if (animation != null)
            {
                // Rewinding and resetting time and speed make every open start the clip from its
                // beginning at normal speed, even after an interrupted play.
                animation.Rewind(CoreActive);
                animation[CoreActive].time  = 0.0f;
                animation[CoreActive].speed = 1.0f;
                animation.Play(CoreActive);
                // OnFinished is scheduled after the length of the component's default clip.
                Invoke("OnFinished",animation.clip.length);
            }
        }

        private void PlaySFX(string name)
        {
            // A name starting with a digit is parsed as a numeric id, so "12" looks up entry 12;
            // anything else, including null or empty, is looked up by name.
            int first = (name != null && name.Length > 0) ? name[0] : 0;
            var order = (first >= '0' && first <= '9') ? sfxStock.Get(int.Parse(name)) : sfxStock.Get(name);
            // Plays only when the entry exists, has a source and has a non-zero volume.
            if (order != null && order.prefab.source != null && order.prefab.volume != 0.0f)
            {
                SoundManager.Instance.PlaySFX(order.prefab.source, GetComponent<AudioSource>(), order.prefab.volume, order.prefab.delay);
            }
        }

        private void OnFinished()
        {
            // Closing hides the view after one second, while CoreSplashFinished is sent
            // immediately.
            OnCloseCoreSplash(default(CloseCoreSplash));
            EventManager.Send(new NodeTree.Logic.CoreSplashFinished());
        }

        IEnumerator LoadMasters()
        {
            string illustData = ResourceManager.LoadJson("UI/Setting/MasterIllust");
            JObject illustInfo = JObject.Parse(illustData);
            // Yielding spreads the work across frames: one frame after parsing and one after each
            // filled slot.
            yield return 0;

            UITexture texture = null;
            Transform node = null;

            var core = Coma.Data.Core.Get(DataManager.Instance.accountInfo.equip_core);

            for(int i = 0; i < splashInfo.illust.Length; ++i)
            {
                var master = illustInfo[splashInfo.illust[i]] as JObject;

                // Entries missing from the settings hide their slot in both panels.
                if(master == null)
                {
                    activeNode.GetChild(i).SetActive(false);
                    buffNode.GetChild(i).SetActive(false);
                    continue;
                }

                activeNode.GetChild(i).SetActive(true);
                buffNode.GetChild(i).SetActive(true);

                activeNode.SetActive(true);
                buffNode.SetActive(false);

                node = activeNode;

                // The "large" object supplies the x and y texture offset applied further down.
                var clipInfo = master["large"] as JObject;
                texture = node.GetChild(i).FindComponent<UITexture>("Texture");

                if(texture == null)
                {
                    continue;
                }

                string masterName = splashInfo.illust[i];
                texture.mainTexture = ResourceManager.LoadPNG(master["illust"].ToString());

                // Takes the first master record whose name contains the illust key, ignoring case;
                // the slot's Attack_Back then shows Back_ followed by that record's MasterType
                // name.
                var record = Data.Master.table.Find(e => e.name.ToLower().Contains(masterName.ToLower()));
                if(record != null)
                {
                    var type = (MasterType)record.type;
                    node.GetChild(i).SetChildNGUITexture("Attack_Back", string.Format("UI/Game/CoreSplash/Back_{0}", type.ToString()));
                }

                texture.material.SetTextureOffset("_MainTex", new Vector2((float)clipInfo["x"], (float)clipInfo["y"]));

                yield return 0;
            }

            if(core != null)
            {
                transform.SetChildNGUITexture("panel/active/3D/Core", core.actionIcon);
                ZENMETORTextUtil.localize(transform, "panel/active/3D/Mark/LevelUP_Text", core.name);
            }
            

            StartAnimation(splashInfo.type);
        }

        #region Event Handlers



        public void OnOpenCoreSplash(OpenCoreSplash data)
        {
            // Cancels a pending Hide or OnFinished from an earlier splash so it cannot close this
            // one.
            CancelInvoke();

            splashInfo = data;

            StartCoroutine(LoadMasters());
        }

        void OnCloseCoreSplash(CloseCoreSplash data)
        {
            CancelInvoke();

            Invoke("Hide", 1.0f);
        }

        void OnStopCoreSplash(StopCoreSplash data)
        {
            // Stopping the coroutine keeps a half-loaded splash from reaching StartAnimation.
            StopAllCoroutines();

            CancelInvoke();

            Hide();
        }

        #endregion

    }
}
