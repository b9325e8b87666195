/*
 * An abstract frame base that ties a frame to the Type of entity it works with. The Type-taking
 * constructor stores the type and then passes it, with false, to
 * Repo<workEntities>.getPrimaryOfEntity, keeping the result in PrimaryEntityViewModel. The
 * parameterless constructor leaves all three properties null.
 */
using EvbeRel.Repositories;
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeRel.Frames.TFrames
{
    public abstract class TFrame : BasicFrame
    {

        Type _TypeOfFrame;
        ViewModels.ArianeElement _ArianeElement;
        ViewModels.PrimaryEntityViewModel _PrimaryEntityViewModel;


        public Type TypeOfFrame
        {
            get
            {
                return _TypeOfFrame;
            }

            set
            {
                _TypeOfFrame = value;
            }
        }

        public ViewModels.ArianeElement ArianeElement
        {
            get
            {
                return _ArianeElement;
            }

            set
            {
                _ArianeElement = value;
            }
        }

        public ViewModels.PrimaryEntityViewModel PrimaryEntityViewModel
        {
            get
            {
                return _PrimaryEntityViewModel;
            }

            set
            {
                _PrimaryEntityViewModel = value;
            }
        }

        public TFrame()
        {
        }

        public TFrame(Type typeOfFrame)
        {
            // This must run before the lookup below, because the lookup reads TypeOfFrame rather
            // than the parameter.
            TypeOfFrame = typeOfFrame;
            PrimaryEntityViewModel = Repo<Work.workEntities>.getPrimaryOfEntity(TypeOfFrame,false);
        }
    }
}
