/*
 * Runs a story stage whose win depends on configurable death conditions and that also tracks chest
 * pickups. Each actor death during Play re-checks the enabled conditions and finishes with Win
 * once they all hold. Start spawns the chests from FieldChests components and counts their uses,
 * so the taken-chest handler can announce when every chest has been collected.
 */
namespace Coma.Game
{
    using System;

    public class NormalStage : Stage
    {
        /// <summary>
        /// Holds the sum of useCount over the FieldChests on this object, filled in Start.
        /// </summary>
        private int chestCount;
        [NonSerialized]
        public int chestTaken;
        public StoryAttributes storyAttributes = new StoryAttributes();

        /// <summary>
        /// Every enabled condition needs its list to be empty or null. With no condition enabled
        /// the stage cannot clear this way, and without a field the method returns true.
        /// </summary>
        protected bool CheckClearConditions()
        {
            if (base.field != null)
            {
                // Example: with enemiesDead set and only props left, this check passes, because
                // the filter drops every Prop-grade enemy.
                if (this.storyAttributes.clearConditions.enemiesDead && (base.field.enemies != null))
                {
                    if (base.field.enemies.FindAll(delegate (Coma.Game.Character e) {
                            return e.grade != Coma.Game.Actor.Grade.Prop;
                        }).Count > 0)
                    {
                        return false;
                    }
                }
                if ((this.storyAttributes.clearConditions.neutralsDead && (base.field.neutrals != null)) && (base.field.neutrals.Count > 0))
                {
                    return false;
                }
                if ((this.storyAttributes.clearConditions.npcsDead && (base.field.npcs != null)) && (base.field.npcs.Count > 0))
                {
                    return false;
                }
                if ((this.storyAttributes.clearConditions.bossesDead && (base.field.bosses != null)) && (base.field.bosses.Count > 0))
                {
                    return false;
                }
                // Reached only when no enabled list is non-empty; this check keeps a stage with
                // every flag off from clearing.
                if ((((!this.storyAttributes.clearConditions.bossesDead && !this.storyAttributes.clearConditions.enemiesDead) && !this.storyAttributes.clearConditions.neutralsDead) && !this.storyAttributes.clearConditions.npcsDead))
                {
                    return false;
                }
            }
            return true;
        }

        protected override void Awake()
        {
            base.Awake();
            EventManager.Add<Event.ItemTakenEvent>(new EventManager.Handler<Event.ItemTakenEvent>(this.OnItemTakenEvent));
        }

        protected override void OnActorDeadEvent(Event.ActorDead data)
        {
            base.OnActorDeadEvent(data);
            // The clear check runs after the base death handling and only while the stage is in
            // Play.
            if (((base.fsm != null) && base.fsm.IsState<State>(State.Play)) && this.CheckClearConditions())
            {
                base.DoFinish(Coma.Data.UIStageResult.Win, new Actor[] { (Character) data.sender, (Character) data.target });
            }
        }

        protected void OnItemTakenEvent(Event.ItemTakenEvent data)
        {
            // Only Chest items count; other items and a null item are ignored.
            Chest instance = ((data.item != null) ? data.item.instance : null) as Chest;
            if (instance != null)
            {
                this.chestTaken++;
                // Equality fires the complete event once, on the take that reaches the total, e.g.
                // the third of 3 chests.
                if (this.chestCount == this.chestTaken)
                {
                    EventManager.Send<Event.ChestItemTakenCompleteEvent>(default(Event.ChestItemTakenCompleteEvent), false);
                }
            }
        }

        protected override void Start()
        {
            base.Start();
            if (base.field != null)
            {
                FieldChests[] components = base.GetComponents<FieldChests>();
                if (components != null)
                {
                    for (int i = 0; i < components.Length; i++)
                    {
                        this.chestCount += components[i].useCount;
                        base.field.SpawnChests(components[i]);
                    }
                }
            }
        }

        public override Stage.Type type
        {
            get
            {
                return Stage.Type.Normal;
            }
        }

        [Serializable]
        public class StoryAttributes
        {
            public ClearConditions clearConditions = new ClearConditions();

            [Serializable]
            public class ClearConditions
            {
                public bool neutralsDead;
                public bool npcsDead;
                public bool bossesDead;
                /// <summary>
                /// Only enemiesDead is on by default, so a new stage clears when all non-prop
                /// enemies are dead.
                /// </summary>
                public bool enemiesDead = true;
            }
        }
    }
}
