/*
 * An ordered list of id-tagged functions that folds over a base value. Ability adds and removes
 * entries here and calls Evaluate after each change.
 */
using System.Collections.Generic;

namespace Coma
{
    public class AbilityFunctions
    {
        public List<Element> elements = new List<Element>();

        public void Add(object id, AbilityFunction function)
        {
            elements.Add(new Element(id, function));
        }

        public void Add(object id, AbilityOperator operating, AbilityValueApply apply, float value)
        {
            Add(id, new AbilityFunction(operating, apply, value));
        }

        /// <summary>
        /// Removes only the first entry that holds this exact instance.
        /// </summary>
        public void Remove(AbilityFunction function)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                Element element = elements[i];

                if (element.function == function)
                {
                    elements.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Ids are compared by reference, so every entry added with the same object is removed. The
        /// i-- keeps the index on the element that slid into the removed slot.
        /// </summary>
        public void RemoveAll(object id)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                Element element = elements[i];

                if (element.id == id)
                {
                    elements.RemoveAt(i--);
                }
            }
        }

        public float Evaluate(float basis)
        {
            float evaluated = basis;

            // Entries apply in insertion order: basis 10 with Add 0.5 scaled then Multiply 2
            // ValueDirect gives (10+5)*2 = 30, while the reverse order gives 10*2+5 = 25.
            for (int i = 0; i < elements.Count; i++)
            {
                Element element = elements[i];
                // Non-direct values scale by the original basis, not by the running total.
                float value = element.function.value * (element.function.apply == AbilityValueApply.ValueDirect ? 1f : basis);
                evaluated = Ability.Operate(evaluated, element.function.operation, value);
            }

            return evaluated;
        }

        public class Element
        {
            public object id;
            public AbilityFunction function;

            public Element(object id, AbilityFunction function)
            {
                this.id = id;
                this.function = function;
            }
        }
    }
}
