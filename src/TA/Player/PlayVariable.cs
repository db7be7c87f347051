/*
 * Holds one named playback variable with a type string and a value-type flag, plus one field for
 * each variable kind.
 */
using TA.Player.PlayerUtilities;

namespace TA.Player
{
    public class PlayVariable  
    {
        public string VariableName { get; set; }

        public string VariableType { get; set;}
        public bool IsValueType { get; set; }

        public ListVariable VarList;
        public StringVariable VarString;
        public RandomVariable VarRandom;
        public DataTableVariable VarDataTable;

        public PlayVariable()
        {
        }
    }
}
