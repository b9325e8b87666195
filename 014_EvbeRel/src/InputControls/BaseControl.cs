using EvbeRel.Delegates;
using EvbeRel.Frames;
using EvbeRel.Param;
using System.Reflection;
using System.Windows.Controls;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Base des contrôles de saisie des fenêtres détail et des filtres : la valeur saisie et le champ qu'elle renseigne
    /// </summary>
    public class BaseControl : UserControl
    {
        public const int MAXWIDTH = 400;

        private object _Value;

        public event VoidString1Obj2Control3Handler ValueChange;

        public PDicoChamp PDicoChamp { get; set; }

        public PChamp PChamp { get; set; }

        public PropertyInfo PropertyInfo { get; set; }

        public string BindingName { get; set; }

        public object InitialValue { get; set; }

        public bool IsFirstControl { get; set; }

        public bool IsRequire { get; set; }

        public double MarginCust { get; set; } = 2;

        public BasicFrame Fenetre { get; set; }

        public ComplementControl ComplementControl { get; set; } = new ComplementControl();

        public object Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                if (IsRequire && value != null) IsRequire = false;
                OnValueChange();
            }
        }

        /// <summary>
        /// Appelé lorsque la valeur du contrôle change : prévient les abonnés
        /// </summary>
        public virtual void OnValueChange()
        {
            ValueChange?.Invoke(BindingName, Value, this);
        }
    }

    /// <summary>
    /// Champ et table que renseigne un contrôle, et s'il a des dépendances
    /// </summary>
    public class ComplementControl
    {
        public string FieldName { get; set; }

        public string TableName { get; set; }

        public bool IsDepend { get; set; }
    }
}
