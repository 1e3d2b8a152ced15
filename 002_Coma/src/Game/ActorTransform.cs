/*
 * Describes a possibly random change to a Unity Transform's position, rotation and scale. Each of
 * the three Vector entries yields a fixed or random value, then replaces, adds to or multiplies
 * the current component. The outer Transform methods apply translate, rotate and scale in that
 * order to a Transform or to an actor's Transform.
 */
using UnityEngine;

namespace Coma.Game
{
    [System.Serializable]
    public class ActorTransform
    {
        [System.Serializable]
        public class Vector
        {
            public enum Type
            {
                None,
                Replace,
                Add,
                Multiply,
            }
            public enum Style
            {
                Fixed,
                Random,
            }
            /// <summary>
            /// type defaults to None, the first enum value, under which every Transform overload
            /// leaves its input unchanged.
            /// </summary>
            public Type type;
            public Style style;
            public Vector3 value1 = new Vector3();
            public Vector3 value2 = new Vector3();

            public Vector3 Get()
            {
                // Random bounds are ordered per axis with Min and Max, so value1 and value2 may be
                // given either way round; for example value1.x = 2 and value2.x = -1 draw x from
                // -1 to 2. A new value is drawn on every call.
                if (style == Style.Random)
                {
                    var x = Random.Range(Mathf.Min(value1.x, value2.x), Mathf.Max(value1.x, value2.x));
                    var y = Random.Range(Mathf.Min(value1.y, value2.y), Mathf.Max(value1.y, value2.y));
                    var z = Random.Range(Mathf.Min(value1.z, value2.z), Mathf.Max(value1.z, value2.z));
                    return new Vector3(x, y, z);
                }
                else
                {
                    return value1;
                }
            }

            public void Transform(ref Vector3 source, ref Quaternion rotation)
            {
                // The value is rotated into the given rotation's frame first, so with Add a value
                // of (0,0,1) moves one unit along the object's facing rather than world forward;
                // Multiply also uses this rotated vector.
                var result = rotation * this.Get();
                switch (this.type)
                {
                    case Type.Replace:
                        source = result;
                        break;
                    case Type.Add:
                        source = source + result;
                        break;
                    case Type.Multiply:
                        source.x *= result.x;
                        source.y *= result.y;
                        source.z *= result.z;
                        break;
                }
            }
            public Vector3 Transform(Vector3 source, Quaternion rotation)
            {
                this.Transform(ref source, ref rotation);
                return source;
            }
            public void Transform(ref Vector3 source)
            {
                var result = this.Get();
                switch (this.type)
                {
                    case Type.Replace:
                        source = result;
                        break;
                    case Type.Add:
                        source = source + result;
                        break;
                    case Type.Multiply:
                        source.x *= result.x;
                        source.y *= result.y;
                        source.z *= result.z;
                        break;
                }
            }
            public Vector3 Transform(Vector3 source)
            {
                this.Transform(ref source);
                return source;
            }

            public void Transform(ref Quaternion source)
            {
                // The value is read as Euler angles in degrees. Add right-multiplies, applying the
                // extra rotation about the object's own axes; Multiply leaves the rotation as it
                // is.
                var result = Quaternion.Euler(this.Get());
                switch (this.type)
                {
                    case Type.Replace:
                        source = result;
                        break;
                    case Type.Add:
                        source = source * result;
                        break;
                    case Type.Multiply:
                        break;
                }
            }
            public Quaternion Transform(Quaternion source)
            {
                this.Transform(ref source);
                return source;
            }

            /// <summary>
            /// Conversion calls Get, so a Random entry gives a fresh value each time it is
            /// converted.
            /// </summary>
            public static implicit operator Vector3(Vector e)
            {
                return e.Get();
            }
        }

        public Vector translate = new Vector();
        public Vector rotate = new Vector();
        public Vector scale = new Vector();

        public void Transform(Transform transform)
        {
            if (transform != null)
            {
                if (this.translate != null)
                {
                    // Translation uses the current rotation, before rotate changes it, so the
                    // offset follows the facing the object had on entry.
                    transform.position = this.translate.Transform(transform.position, transform.rotation);
                }
                if (this.rotate != null)
                {
                    transform.rotation = this.rotate.Transform(transform.rotation);
                }
                if (this.scale != null)
                {
                    // Scale works on localScale, not world scale.
                    transform.localScale = this.scale.Transform(transform.localScale);
                }
            }
        }
        public void Transform(Actor actor)
        {
            if (actor != null)
            {
                this.Transform(actor.transform);
            }
        }
    }
}
