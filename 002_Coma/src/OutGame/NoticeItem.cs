/*
 * Fills a notice entry's title and contents labels through Set. On the first click only, it starts
 * a coroutine that resizes the contents label's collider, waiting one frame first if that label is
 * not yet active in the hierarchy.
 */
using System.Collections;
using UnityEngine;

namespace Coma.OutGame
{
    public class NoticeItem : MonoBehaviour
    {
        [System.Serializable]
        public struct Attributes
        {
            public UILabel title;       // お知らせタイトル
            public UILabel contents;    // お知らせ内容
        }
        public Attributes attributes;

        /// <summary>
        /// ボタンのクリック処理を行うかどうか（1回目だけ行う）
        /// </summary>
        private bool firstTime = true;

        /// <summary>
        /// お知らせ項目のセット
        /// </summary>
        public void Set(string title, string contents)
        {
            attributes.title.text = title;
            attributes.contents.text = contents;
        }

        /// <summary>
        /// クリック時の処理
        /// </summary>
        void OnClick()
        {
            if (firstTime)
            {
                // Cleared before the coroutine starts, so later clicks never resize again.
                firstTime = false;
                StartCoroutine(resizeCollider());
            }
        }

        /// <summary>
        /// 当たり判定のリサイズを行う
        /// </summary>
        private IEnumerator resizeCollider()
        {
            if (attributes.contents.gameObject.activeInHierarchy == false)
            {
                // Waits a single frame only, then resizes whether or not the label has become
                // active.
                yield return 0;
            }
            attributes.contents.ResizeCollider();
        }
    }
}
