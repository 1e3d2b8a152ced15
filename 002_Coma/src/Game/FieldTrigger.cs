/*
 * Fires its stored field events once, when a non-NPC Master enters the trigger collider. Each id
 * and values pair is sent as a FieldTriggerEvent in list order, and then the trigger's GameObject
 * is destroyed.
 */
namespace Coma.Game
{
    public class FieldTrigger : UnityEngine.MonoBehaviour
    {
        public System.Collections.Generic.List<Event> events = new System.Collections.Generic.List<Event>();

        public void AddEvent(string id, string[] values)
        {
            this.events.Add(new FieldTrigger.Event(id, values));
        }

        void OnTriggerEnter(UnityEngine.Collider collider)
        {
            Master master = collider.GetComponent<Master>();
            // Colliders that carry no Master, and masters flagged NPC, pass through without firing
            // anything.
            if (master != null && !master.flags.Has(Actor.Flags.NPC))
            {
                for (int i = 0; i < this.events.Count; ++i)
                    EventManager.Send(new Coma.Game.Event.FieldTriggerEvent(this.events[i]), false);

                UnityEngine.Object.DestroyObject(this.gameObject);
            }
        }

        public class Event
        {
            public string id;
            public string[] values;

            public Event(string id, string[] values)
            {
                this.id = id;
                this.values = values;
            }
        }
    }
}
