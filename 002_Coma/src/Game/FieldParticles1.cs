/*
 * Emits an effect at random points inside a turned rectangle around the object, once per interval.
 * Each effect goes out as a CreateEffect2 event, with an order taken from the EffectStock on the
 * same object. Emission stops when there is no stock or the interval is not positive.
 */
using UnityEngine;

namespace Coma.Game
{
    public class FieldParticles1 : MonoBehaviour
    {
        public float width;
        public float height;
        public float rotation;
        public string effect;
        public float interval;

        float elapsed;
        EffectStock stock;

        void Awake()
        {
            this.stock = GetComponent<EffectStock>();
        }
        void Update()
        {
            if (this.stock == null) return;
            if (this.interval <= 0) return;

            this.elapsed += UnityEngine.Time.deltaTime;

            // The loop drains the elapsed time one interval at a time, so a long frame emits
            // several effects. With an interval of 0.2 and a 0.5 s frame, it emits two effects and
            // carries 0.1 into the next frame.
            while (this.elapsed >= this.interval)
            {
                float x = UnityEngine.Random.Range(-this.width * 0.5f, this.width * 0.5f);
                float z = UnityEngine.Random.Range(-this.height * 0.5f, this.height * 0.5f);
                // x and z fall inside a width-by-height rectangle centred on the object. The
                // offset is turned about Y by rotation degrees before it is added to the position.
                UnityEngine.Vector3 position = this.transform.position + (UnityEngine.Quaternion.Euler(0, this.rotation, 0) * new UnityEngine.Vector3(x, 0, z));
                UnityEngine.Quaternion rotation = this.transform.rotation;
                Coma.Game.EffectOrder order = this.stock.Get(this.effect);
                Coma.EventManager.Send(new Event.CreateEffect2(null, position, rotation, order), false);

                this.elapsed -= this.interval;
            }
        }

    }
}
