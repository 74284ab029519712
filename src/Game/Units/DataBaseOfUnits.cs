/*
 * Holds a serialized sprite list indexed by unit id, where ids at or past the end get the last
 * sprite. With 4 sprites, id 2 returns db[2] and id 9 returns db[3].
 */
using UnityEngine;

namespace Game.Units
{
    public class DataBaseOfUnits : MonoBehaviour
    {
        [SerializeField] private Sprite[] db;

        public Sprite GetUnit(int idUnit)
        {
            return idUnit + 1 >= GetNumberOfUnits ? db[GetNumberOfUnits - 1] : db[idUnit];
        }

        public bool IsUnitExistInDataBase(int idUnit)
        {
	        return (idUnit >= 0 && idUnit < GetNumberOfUnits);
        }

        public int GetNumberOfUnits => db.Length;
    }
}
