/*
 * Sample models that share an Id and a Libelle. Model1 references one Model2 and holds many Model3
 * items, and each Model3 points back to its Model1.
 */
using EvbeRel.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DravoNia.Models
{
    public abstract class BaseModel : ContractModel
    {
        public int Id { get; set; }
        public string Libelle { get; set; }
    }
    public class Model1 : BaseModel
    {
        public Model1()
        {
            // Starting with an empty set lets GetLibsModel3 run on a fresh instance without a null
            // collection.
            Model3 = new HashSet<Model3>();
            // The handler ignores its parameter and only writes to the console.
            Commande = new BasicCommand((w)=> {
                Console.WriteLine("Commande déportée");
            });
        }






        public DateTime DataTime { get; set; }
        public Model2 Model2 { get; set; }
        public ICollection<Model3> Model3 { get; set; }
        public BasicCommand Commande { get; set; }



        /// <summary>
        /// Builds a new list of Model3 labels in the collection's order.
        /// </summary>
        public List<string> GetLibsModel3() => Model3.Select(w => w.Libelle).ToList();



    }

    public class Model2 : BaseModel
    {
        public decimal Value { get; set; }
    }

    public class Model3 : BaseModel
    {
        public Model1 Model1 { get; set; }    
    }

}
