/*
 * Shows a minimap whose icons follow world objects, driven entirely by two events. A
 * SetMinimapInfo event loads the map image and the world and screen bounds and shows the minimap;
 * until then it stays hidden and UpdateMinimap events are ignored. Each UpdateMinimap moves or
 * hides the player icons by index and creates or moves one tower icon. Every position passes
 * through ConvertToMinimap, which uses the rotation, border and bounds stored by the last
 * SetMinimapInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Coma;
using Coma.Utility;
using Coma.Game;
using Coma.Game.Event;
using System.IO;

namespace Coma
{
    namespace Game.GUI
    {
        public class Minimap : MonoBehaviour
        {
            /// <summary>
            /// Inset, in screen units, subtracted from the screen extents so icons at the world
            /// edge stay this far inside the map image.
            /// </summary>
            private Vector2 border = Vector2.zero;

            private UISprite map;
            private UISprite[] masters;
            public UIAtlas atlas;
            /// <summary>
            /// Tower icons created so far, keyed by tower id, so each tower gets one sprite that
            /// later updates reuse.
            /// </summary>
            private Dictionary<string, UISprite> towers = new Dictionary<string, UISprite>();

            private Bounds worldBound;
            private Bounds screenBound;

            /// <summary>
            /// Degrees about the world up axis applied to world positions before scaling, letting
            /// the map be drawn in a different orientation from the world.
            /// </summary>
            private float rotation = 0;

            /// <summary>
            /// Hidden until OnSetMinimapInfo supplies bounds, so no icon is placed before the
            /// conversion values exist.
            /// </summary>
            void Awake()
            {
                EventManager.Add<SetMinimapInfo>(OnSetMinimapInfo);
                EventManager.Add<UpdateMinimap>(OnUpdateMinimap);
                map = transform.GetComponent<UISprite>();
                masters = transform.Find("masters").GetComponentsInChildren<UISprite>();

                gameObject.SetActive(false);
            }

            void OnDestroy()
            {
                EventManager.Remove(this);
            }

            void OnSetMinimapInfo(SetMinimapInfo data)
            {
                map.spriteName = data.fileName;
                // The sprite is resized to its pixel size before its bounds are measured, so
                // screenBound matches the new image.
                map.MakePixelPerfect();

                worldBound = data.bounds;
                screenBound = map.CalculateBounds();

                rotation = data.rotation;
                border = data.border;

                // Icons beyond the number of master sprites are dropped; only the file name part
                // of each icon path is used as the sprite name.
                for (int i = 0; i < data.icons.Count; ++i)
                {
                    if (i < masters.Length)
                    {
                        masters[i].spriteName = System.IO.Path.GetFileName(data.icons[i]);
                    }
                }

                gameObject.SetActive(true);
            }

            void OnUpdateMinimap(UpdateMinimap data)
            {
                if (gameObject.activeSelf)
                {
                    if (data.masters != null)
                    {
                        for (int i = 0; i < data.masters.Count; ++i)
                        {
                            // An x of positive infinity marks an entry with no position to show,
                            // so its icon is hidden rather than placed.
                            if (data.masters[i].x == float.PositiveInfinity)
                            {
                                masters[i].gameObject.SetActive(false);
                            }
                            else
                            {
                                masters[i].gameObject.SetActive(true);
                                masters[i].transform.localPosition = ConvertToMinimap(data.masters[i]);
                            }
                        }
                    }

                    if (data.tower != null)
                    {
                        UpdateTower(data.tower);
                    }
                }
            }

            /// <summary>
            /// Positions are taken relative to the world origin, not worldBound.center, and world z
            /// becomes minimap y. With no rotation, world extents x 100 and z 50, screen extents
            /// (200, 150) and border (10, 10), the point (50, 0, 25) gives x = 50/100 × 190 = 95
            /// and y = 25/50 × 140 = 70.
            /// </summary>
            Vector3 ConvertToMinimap(Vector3 pos)
            {
                Vector3 result = Vector3.zero;
                result = Quaternion.AngleAxis(rotation, Vector3.up) * pos;
                result.x = (result.x / worldBound.extents.x) * (screenBound.extents.x - border.x);
                result.y = (result.z / worldBound.extents.z) * (screenBound.extents.y - border.y);
                return result;
            }

            void UpdateTower(Tower tower)
            {
                UISprite uiTower = null;

                // On first sight of a tower, its sprite name is built from type plus camp suffix,
                // for example an enemy inhibitor gives "inhibitor_red".
                if (!towers.ContainsKey(tower.id))
                {
                    StringBuilder sb = new StringBuilder();
                    if (tower.towerAttributes.type == Tower.Type.Nexus)
                    {
                        sb.Append("nexus");
                    }
                    else if (tower.towerAttributes.type == Tower.Type.Inhibitor)
                    {
                        sb.Append("inhibitor");
                    }
                    else if (tower.towerAttributes.type == Tower.Type.Tower)
                    {
                        sb.Append("tower");
                    }

                    if (tower.camp == Actor.Camp.Allies)
                    {
                        sb.Append("_blue");
                    }
                    else if (tower.camp == Actor.Camp.Enemies)
                    {
                        sb.Append("_red");
                    }

                    // The new icon is parented under the "objects" child and drawn at depth 1.
                    UISprite spr = NGUITools.AddChild<UISprite>(transform.Find("objects").gameObject);
                    spr.atlas = atlas;

                    string iconName = sb.ToString();

                    spr.spriteName = iconName;


                    spr.transform.localScale = Vector3.one;
                    spr.depth = 1;
                    spr.MakePixelPerfect();
                    spr.enabled = true;
                    towers.Add(tower.id, spr);

                    uiTower = spr;
                }
                else
                {
                    uiTower = towers[tower.id];
                }


                if (uiTower == null)
                {
                    return;
                }

                // A dead tower's icon is disabled and its position is no longer updated.
                if (!tower.alive)
                {
                    uiTower.enabled = false;
                    return;
                }

                uiTower.transform.localPosition = ConvertToMinimap(tower.transform.position);
            }
        }
    }
}
