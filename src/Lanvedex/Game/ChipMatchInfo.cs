/*
 * Holds the result of one match as a mutable struct: chip type and count, scoring fields, and the
 * matched chips' positions. ToString leaves out chipPositions, so logs show only the middle
 * position.
 */
using UnityEngine;

namespace Lanvedex.Game
{
    public struct ChipMatchInfo
    {
        public E_ChipType chipType;
        public int chipCount;
        public int points;
        public bool isDefense;
        public bool isAttack;
        public int multiplication;
        public int combo;
        public int skinPropertyBonus;
        public Vector3 middleChipsPosition;
        public Vector3[] chipPositions;

        public override string ToString()
        {
            return string.Format("[ChipMatchInfo] chipType: {0}, chipCount: {1}, points: {2}, isDefense: {3}, isAttack: {4}, multiplication: {5}, combo: {6}, skinPropertyBonus: {7}, middleChipsPosition: {8}",
                chipType, chipCount, points, isDefense, isAttack, multiplication, combo, skinPropertyBonus, middleChipsPosition);
        }
    }
}
