/*
 * Abstract camera peripheral that marks itself as the camera type and leaves image capture to
 * subclasses.
 */
using NorreVel;
using RalroTix;
using System.Drawing;

namespace EvbeNex
{
    public abstract class Camera : Peripherique
    {
        public Camera(int Id, string Libelle, bool Actif) : base(Id, Libelle, null, 0, Actif)
        {
            // Runs after the base constructor, so this type overrides any the base assigned.
            this.TypePeripherique = ETypePeripherique.Camera;
        }

        public abstract Image getImage();
    }
}
