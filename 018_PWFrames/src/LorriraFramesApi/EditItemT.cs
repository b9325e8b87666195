/*
 * Holds one editable value of an entity of type T, tied to one of its properties, and builds on
 * first request the WPF input control that shows it. The kind of control follows the property's
 * underlying type: integers, decimals, dates, booleans, and text for anything else. Field metadata
 * comes from the PDicoChamp row for the type and property, or from a default row when none exists.
 * Edits made in the control return through setValue, which stores the value and raises
 * OnValueChange.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using EvbeRel.API;
using EvbeRel.InputControls;
using EvbeRel.Param;
using EvbeRel.Repositories;

namespace PW.Api
{
    /// <summary>
    /// Une donnée modifiable d'une fiche T (colonne RefChamp) : sa valeur, et le contrôle de saisie qui la montre
    /// </summary>
    public class EditItemT<T>
    {
        public delegate void ValueChangeDelegate(string propertyName, object value);
        public event ValueChangeDelegate OnValueChange;

        private object _Valeur;
        private object _userControl;

        public string RefChamp { get; private set; }
        public string Name { get; private set; }
        public bool LectureSeule { get; private set; }
        public PropertyInfo propertyInfo { get; private set; }

        public EditItemT(string refChamp, object valeur, bool lectureSeule, string name)
        {
            RefChamp = refChamp;
            Name = name;
            LectureSeule = lectureSeule;
            propertyInfo = typeof(T).GetProperty(refChamp);
            _Valeur = valeur;
        }

        public object getValue()
        {
            return _Valeur;
        }

        public void setValue(object valeur)
        {
            _Valeur = valeur;
            // Raised on every call, even when the new value equals the old one.
            OnValueChange?.Invoke(RefChamp, valeur);
        }

        /// <summary>
        /// Built once and cached, so every read returns the same control and its ValueChange
        /// handler is attached only once.
        /// </summary>
        public UserControl userControl => (UserControl)(_userControl ?? (_userControl = CreationControl()));

        private BaseControl CreationControl()
        {
            PDicoChamp dicoChamp = Repo<paramsEntities, PDicoChamp>.findElement(w => w.RefTable == typeof(T).Name && w.RefChamp == RefChamp)
                ?? new PDicoChamp { RefTable = typeof(T).Name, RefChamp = RefChamp };
            if (!dicoChamp.Taille.HasValue) dicoChamp.Taille = 200;
            string message = dicoChamp.PMessage_Id.HasValue ? Messages.getMessage(dicoChamp.PMessage_Id) : RefChamp;
            // Nullable types are unwrapped, so int? and int both get an IntControl.
            Type type = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
            BaseControl control;
            // short and long values pass through Convert.ToInt32, which throws OverflowException
            // for a long beyond the int range.
            if (type == typeof(int) || type == typeof(short) || type == typeof(long))
                control = new IntControl(propertyInfo, message, dicoChamp, null, _Valeur == null ? (int?)null : Convert.ToInt32(_Valeur));
            else if (type == typeof(decimal) || type == typeof(double) || type == typeof(float))
                control = new DecimalControl(propertyInfo, message, dicoChamp, null, _Valeur == null ? (decimal?)null : Convert.ToDecimal(_Valeur));
            else if (type == typeof(DateTime))
                control = new DateTimeControl(propertyInfo, message, dicoChamp, null, _Valeur as DateTime?);
            else if (type == typeof(bool))
                control = new CheckBoxControl(propertyInfo, message, dicoChamp, null, _Valeur as bool?);
            else
                control = new TextControl(propertyInfo, message, dicoChamp, null, _Valeur?.ToString());
            control.Name = Name;
            control.IsEnabled = !LectureSeule;
            // A value not already of the property's type, such as an int for a long property, goes
            // through Convert.ChangeType before it is stored; null passes as is.
            control.ValueChange += (propertyName, valeur, c) => setValue(valeur == null || type.IsInstanceOfType(valeur) ? valeur : Convert.ChangeType(valeur, type));
            return control;
        }
    }
}
