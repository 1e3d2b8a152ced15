/*
 * Tracks the current sort key and keeps a separate ascending or descending direction for each key
 * used so far. The constructor seeds the map with the starting key. ascDesc can always read the
 * current key, because toggleSort adds a key to the map before making it current.
 */
using System.Collections.Generic;

namespace Coma.Utility {

    public class ZENMETORSortState {
        public enum AscDesc {
           Asc = 1,
           Desc = -1
        }

        public enum SortType {
            Name,
            Time
        }

        private Dictionary<SortType, AscDesc> ascDescMap;
        private SortType _sortType;

        public SortType sortType {
            get { return _sortType; }
        }

        public AscDesc ascDesc {
            get { return ascDescMap[_sortType]; }
        }
        public void toggleSort(SortType sortType) {

            //if sorttype not contain 
            bool sortTypeExist = ascDescMap.ContainsKey(sortType) == true;

            if (sortTypeExist == false) {
                ascDescMap[sortType] = AscDesc.Asc;
            }

            // Only a repeated selection of the current key flips its direction. For example,
            // starting at Name Asc, toggling Time adds Time Asc, toggling Time again gives Time
            // Desc, and toggling Name restores Name Asc unchanged.
            if (sortTypeExist == true && sortType == _sortType) {
                if (ascDescMap[sortType] == AscDesc.Asc) {
                    ascDescMap[sortType] = AscDesc.Desc;
                }
                else {
                    ascDescMap[sortType] = AscDesc.Asc;
                }
            }

            _sortType = sortType;
        }

        public ZENMETORSortState(SortType sortType, AscDesc ascDesc) {
            ascDescMap = new Dictionary<SortType, AscDesc>();
            _sortType = sortType;
            ascDescMap[_sortType] = ascDesc;
        }
    }// end class
}
