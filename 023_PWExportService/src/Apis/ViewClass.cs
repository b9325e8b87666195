/*
 * Holds one cached view per export model, keyed by model Id and built from the combined export
 * data when the class is first used. New resolves the model's source type, emits a matching view
 * type with TypesApi, and closes the private generic Gen over both to create a ViewClass<W, R>.
 * Get and GetDico read the cache, and ResetModel rebuilds an entry. Subclasses supply the filling,
 * compiling and filter methods.
 */
using EvbeRel;
using FluentFTP;
using PWExportModel.Helpers;
using PWExportModel.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace PWExportService.Apis
{
    public abstract class ViewClass
    {
        protected Guid _Id { get; set; }
        protected string _Name { get; set; }
        internal Model _Model;
        internal Type _T { get; set; }
        internal Type _S { get; set; }

        protected Expression _TToS { get; set; }

        protected Expression _FreeFilters { get; set; }
        protected Expression _HistoFilter { get; set; }

        public static readonly CombinedExportedData _CombinedExportedData = RWExportFiles.Get().GetAll();

        /// <summary>
        /// Built with init true, so Gen does not write into _Dico while the dictionary is still
        /// being created. Models whose build failed return null and are left out.
        /// </summary>
        public static Dictionary<Guid, ViewClass> _Dico = _CombinedExportedData.Models.Select(w => New(w,true)).Where(w => w != null).ToDictionary(w => w._Id, w => w);

        public static void ResetModel(Model model)
        {
            if (_Dico.ContainsKey(model.Id))
            {
                // init false makes Gen add or replace the cached entry; the returned view is not
                // used here.
                New(model, false);
            }
        }
        internal static ViewClass New(Model model, bool init = false)
        {
            var exportWrapper = ExportWrapper.GetExportWrapper(model.TypeRef);

            var type = exportWrapper._Type;
            var newtype = TypesApi.CreateType("" + model.Id, type, model.Fields);

            ViewClass res1 = null;
            try
            {
                // Gen is reached through reflection because W and R are known only at runtime. Any
                // failure is logged and null is returned.
                res1 = typeof(ViewClass).GetMethod("Gen", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type, newtype).Invoke(null, new object[] { model, init }) as ViewClass;
                Console.WriteLine(res1._Name);
            }catch(Exception e)
            {
                ExceptionApi.Log("Generic build ViewClass", e, "New");
            }

            return res1;
        }

        public static Dictionary<Guid,ViewClass> GetDico()
        {
            return _Dico;
        }
        public static ViewClass Get(Guid modelName)
        {
            Console.WriteLine(modelName.ToString());
            // An unknown id returns null rather than throwing.
            if (!_Dico.ContainsKey(modelName))
                return null;

            return _Dico[modelName];
        }

        private static ViewClass<W, R> Gen<W, R>(Model model, bool init = false) where W : class, new() where R : class, new()
        {

            var n = new ViewClass<W, R>(model);

            if (!init)
            {
                if (!_Dico.ContainsKey(model.Id))
                {
                    _Dico.Add(model.Id, n);
                }
                else
                    _Dico[model.Id] = n;
            }
            return n;
        }

        public abstract IList Fill();
        public abstract IList FillBase();

        public abstract MemoryStream Compile(Pack pack, bool withPeriod);

        public abstract void setFreeFilter(string filter);
    }
}
