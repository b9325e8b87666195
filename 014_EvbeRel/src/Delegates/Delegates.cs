/*
 * Declares three callback signatures; the last passes a property name, a value and the BaseControl
 * involved.
 */
using EvbeRel.InputControls;

namespace EvbeRel.Delegates
{
    public delegate void voidHandler();

    public delegate void voidString1Handler(string weight);

    public delegate void VoidString1Obj2Control3Handler(string propertyName, object objet, BaseControl control);
}
