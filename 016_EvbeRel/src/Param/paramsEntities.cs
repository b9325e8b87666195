/*
 * Defines an Entity Framework 6 context that opens its own database connection and exposes twenty
 * entity sets, with OnModelCreating setting which string columns are non-Unicode and how the
 * entities reference each other, mostly through string keys that include composite table-and-field
 * pairs. Each instance builds its connection from the static Provider type and ConnectionString,
 * so both must be assigned before the first context is constructed, and a new value affects every
 * context created after it. Callers query and save through the DbSet properties, and EF applies
 * the OnModelCreating rules when it builds the model, before any query or save runs.
 */
namespace EvbeRel.Param
{
    using System;
    using System.Data.Entity;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Owns the connection it creates, so disposing a context also disposes its connection; create
    /// one per unit of work.
    /// </summary>
    public class paramsEntities : DbContext
    {
        /// <summary>
        /// Activator.CreateInstance calls a public constructor of Provider that takes one string,
        /// so that type needs such a constructor and must derive from DbConnection; if it does not,
        /// the as cast yields null and no connection is handed to the base. Passing true gives the
        /// context ownership of the connection.
        /// </summary>
        public paramsEntities()
            : base(Activator.CreateInstance(Provider, new object[] { ConnectionString })
                           as System.Data.Common.DbConnection, true)
        {
        }

/// <summary>
/// Static and shared by every instance: it is read in each constructor call, so it must be set
/// before the first new paramsEntities(), and a null value makes the constructor throw.
/// </summary>
public static Type Provider;

        /// <summary>
        /// Passed unchanged as the single constructor argument of the Provider type, so its format
        /// is whatever that connection class accepts; like Provider, it is shared by all instances.
        /// </summary>
        public static string ConnectionString = "";

        /// <summary>
        /// Each DbSet is the entry point for querying, adding and removing one entity type; the
        /// context has a setter for each one, which EF uses to fill in the sets.
        /// </summary>
        public virtual DbSet<PChamp> PChamp { get; set; }
        public virtual DbSet<PCadre> PCadre { get; set; }
        public virtual DbSet<PColonne> PColonne { get; set; }
        public virtual DbSet<PDicoChamp> PDicoChamp { get; set; }
        public virtual DbSet<PDicoDependance> PDicoDependance { get; set; }
        public virtual DbSet<PDicoTable> PDicoTable { get; set; }
        public virtual DbSet<PFenetre> PFenetre { get; set; }
        /// <summary>
        /// These three sets use property names that differ from their entity type names, so code
        /// must query PFenetre_Detail, PFenetre_Liste and PFenetre_Unique through
        /// PFenetre_PFenetre_Detail, PFenetre_PFenetre_Liste and PFenetre_PFenetre_Unique.
        /// </summary>
        public virtual DbSet<PFenetre_Detail> PFenetre_PFenetre_Detail { get; set; }
        public virtual DbSet<PFenetre_Liste> PFenetre_PFenetre_Liste { get; set; }
        public virtual DbSet<PFenetre_Unique> PFenetre_PFenetre_Unique { get; set; }
        public virtual DbSet<PLangue> PLangue { get; set; }
        public virtual DbSet<PMenuTabBouton> PMenuTabBouton { get; set; }
        public virtual DbSet<PMessage> PMessage { get; set; }
        public virtual DbSet<POnglet> POnglet { get; set; }
        public virtual DbSet<POnglet_Detail> POnglet_POnglet_Detail { get; set; }
        public virtual DbSet<POnglet_Liste> POnglet_POnglet_Liste { get; set; }
        public virtual DbSet<PRessource> PRessource { get; set; }
        public virtual DbSet<PTypeChamp> PTypeChamp { get; set; }
        public virtual DbSet<Unite> Unite { get; set; }
        public virtual DbSet<PTotalisation> PTotalisation { get; set; }

        /// <summary>
        /// Only adds configuration; the base behavior and EF conventions still decide the keys and
        /// other columns not named here.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // IsUnicode(false) maps a string property to a non-Unicode column type (varchar rather
            // than nvarchar on SQL Server), and a key and the foreign keys pointing at it are
            // given this same setting so that their column types match.
            modelBuilder.Entity<PChamp>()
                .Property(e => e.ElementParent)
                .IsUnicode(false);

            modelBuilder.Entity<PChamp>()
                .Property(e => e.Reftable)
                .IsUnicode(false);

            modelBuilder.Entity<PChamp>()
                .Property(e => e.RefChamp)
                .IsUnicode(false);

            modelBuilder.Entity<PCadre>()
                .Property(e => e.Id)
                .IsUnicode(false);

            // Optional one-to-many: PChamp.PCadre_Id may be null, and when a tracked PCadre is
            // deleted, EF sets PCadre_Id to null on its loaded PChamp rows instead of deleting
            // them.
            modelBuilder.Entity<PCadre>()
                .HasMany(e => e.PChamp)
                .WithOptional(e => e.PCadre)
                .HasForeignKey(e => e.PCadre_Id);

            modelBuilder.Entity<PChamp>()
                .Property(e => e.ElementParent)
                .IsUnicode(false);

            modelBuilder.Entity<PChamp>()
                .Property(e => e.Reftable)
                .IsUnicode(false);

            modelBuilder.Entity<PChamp>()
                .Property(e => e.RefChamp)
                .IsUnicode(false);

            modelBuilder.Entity<PChamp>()
                .Property(e => e.PCadre_Id)
                .IsUnicode(false);

            modelBuilder.Entity<PColonne>()
                .Property(e => e.ElementParent)
                .IsUnicode(false);

            modelBuilder.Entity<PColonne>()
                .Property(e => e.RefTable)
                .IsUnicode(false);

            modelBuilder.Entity<PColonne>()
                .Property(e => e.RefChamp)
                .IsUnicode(false);

            modelBuilder.Entity<PColonne>()
                .Property(e => e.RefTableLiaison)
                .IsUnicode(false);

            modelBuilder.Entity<PColonne>()
                .Property(e => e.RefChemin)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoChamp>()
                .Property(e => e.RefTable)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoChamp>()
                .Property(e => e.RefChamp)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoChamp>()
                .Property(e => e.PTypeChamp_Id)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoChamp>()
                .Property(e => e.RefTableLiaison)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoChamp>()
                .Property(e => e.RefChampLiaison)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoChamp>()
                .Property(e => e.RefChampAfficheLiaison)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoChamp>()
                .Property(e => e.Unite_Id)
                .IsUnicode(false);

            // Composite foreign key: the anonymous type's members are matched to PDicoChamp's key
            // by position, so a PChamp with Reftable "A" and RefChamp "B" refers to the PDicoChamp
            // whose key is ("A", "B"), and the member order here must follow the order of that
            // key.
            modelBuilder.Entity<PDicoChamp>()
                .HasMany(e => e.PChamp)
                .WithOptional(e => e.PDicoChamp)
                .HasForeignKey(e => new { e.Reftable, e.RefChamp });

            modelBuilder.Entity<PDicoChamp>()
                .HasMany(e => e.PColonne)
                .WithOptional(e => e.PDicoChamp)
                .HasForeignKey(e => new { e.RefTable, e.RefChamp });

            modelBuilder.Entity<PDicoChamp>()
                .HasMany(e => e.PDicoDependance)
                .WithOptional(e => e.PDicoChamp)
                .HasForeignKey(e => new { e.RefTableNiveau1, e.RefChampNiveau1 });

            // One-to-zero-or-one with a shared primary key: PDicoDependance is the dependent, and
            // its own key is the foreign key to PDicoChamp, so it must have the same shape as
            // PDicoChamp's key and no PDicoDependance1 can exist without its PDicoChamp1.
            modelBuilder.Entity<PDicoChamp>()
                .HasOptional(e => e.PDicoDependance1)
                .WithRequired(e => e.PDicoChamp1);

            // POnglet reaches PDicoChamp through RefTable plus RefChampLiaison, not RefChamp, so a
            // tab is tied to a dictionary field through its link field.
            modelBuilder.Entity<PDicoChamp>()
                .HasMany(e => e.POnglet)
                .WithOptional(e => e.PDicoChamp)
                .HasForeignKey(e => new { e.RefTable, e.RefChampLiaison });

            modelBuilder.Entity<PDicoDependance>()
                .Property(e => e.RefTableNiveau1)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoDependance>()
                .Property(e => e.RefChampNiveau1)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoDependance>()
                .Property(e => e.RefTableNiveau2)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoDependance>()
                .Property(e => e.RefChampNiveau2)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoTable>()
                .Property(e => e.RefTable)
                .IsUnicode(false);

            modelBuilder.Entity<PDicoTable>()
                .HasMany(e => e.PColonne)
                .WithOptional(e => e.PDicoTable)
                .HasForeignKey(e => e.RefTableLiaison);

            // Required relationship with cascade delete turned off: every PDicoChamp must have a
            // PDicoTable, and deleting a PDicoTable that still has dictionary fields is rejected
            // by the database constraint until those rows are removed or moved.
            modelBuilder.Entity<PDicoTable>()
                .HasMany(e => e.PDicoChamp)
                .WithRequired(e => e.PDicoTable)
                .HasForeignKey(e => e.RefTable)
                .WillCascadeOnDelete(false);

            // PDicoTable has two relationships to PDicoChamp and two to PFenetre_Liste, so each
            // pair is configured explicitly; EF cannot tell on its own which navigation on one
            // side matches which on the other, and the second of each pair uses the names ending
            // in 1.
            modelBuilder.Entity<PDicoTable>()
                .HasMany(e => e.PDicoChamp1)
                .WithOptional(e => e.PDicoTable1)
                .HasForeignKey(e => e.RefTableLiaison);

            modelBuilder.Entity<PDicoTable>()
                .HasMany(e => e.PFenetre_PFenetre_Liste)
                .WithOptional(e => e.PDicoTable)
                .HasForeignKey(e => e.RefEntete);

            modelBuilder.Entity<PDicoTable>()
                .HasMany(e => e.PFenetre_PFenetre_Liste1)
                .WithOptional(e => e.PDicoTable1)
                .HasForeignKey(e => e.RefTable);

            modelBuilder.Entity<PDicoTable>()
                .HasMany(e => e.POnglet)
                .WithOptional(e => e.PDicoTable)
                .HasForeignKey(e => e.RefEntete);

            modelBuilder.Entity<PFenetre>()
                .Property(e => e.Id)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre>()
                .HasMany(e => e.PMenuTabBouton)
                .WithOptional(e => e.PFenetre)
                .HasForeignKey(e => e.PFenetre_Id);

            modelBuilder.Entity<PFenetre_Detail>()
                .Property(e => e.RefTable)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre_Detail>()
                .Property(e => e.Id)
                .IsUnicode(false);

            // POnglet.PFenetre_Id points at PFenetre_Detail, not PFenetre; the relationship is
            // required without cascade, so a detail window cannot be deleted while tabs still
            // refer to it.
            modelBuilder.Entity<PFenetre_Detail>()
                .HasMany(e => e.POnglet)
                .WithRequired(e => e.PFenetre_PFenetre_Detail)
                .HasForeignKey(e => e.PFenetre_Id)
                .WillCascadeOnDelete(false);

            modelBuilder.Entity<PFenetre_Liste>()
                .Property(e => e.RefEntete)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre_Liste>()
                .Property(e => e.RefTable)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre_Liste>()
                .Property(e => e.Id)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre_Liste>()
                .Property(e => e.BPConsulter)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre_Liste>()
                .Property(e => e.BPAjouter)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre_Liste>()
                .Property(e => e.BPModifier)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre_Liste>()
                .Property(e => e.RefChampBPHautBas)
                .IsUnicode(false);

            modelBuilder.Entity<PFenetre_Unique>()
                .Property(e => e.Id)
                .IsUnicode(false);

            modelBuilder.Entity<PLangue>()
                .Property(e => e.Id)
                .IsUnicode(false);

            // Every PMessage needs a PLangue; because cascade delete is off, a language's messages
            // have to be deleted before the language itself.
            modelBuilder.Entity<PLangue>()
                .HasMany(e => e.PMessage)
                .WithRequired(e => e.PLangue)
                .HasForeignKey(e => e.PLangue_Id)
                .WillCascadeOnDelete(false);

            modelBuilder.Entity<PMenuTabBouton>()
                .Property(e => e.PFenetre_Id)
                .IsUnicode(false);

            modelBuilder.Entity<PMessage>()
                .Property(e => e.PLangue_Id)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet>()
                .Property(e => e.Id)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet>()
                .Property(e => e.PFenetre_Id)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet>()
                .Property(e => e.RefEntete)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet>()
                .Property(e => e.RefTable)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet>()
                .Property(e => e.RefChampLiaison)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet_Detail>()
                .Property(e => e.Id)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet_Liste>()
                .Property(e => e.Id)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet_Liste>()
                .Property(e => e.BPConsulter)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet_Liste>()
                .Property(e => e.BPAjouter)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet_Liste>()
                .Property(e => e.BPModifier)
                .IsUnicode(false);

            modelBuilder.Entity<POnglet_Liste>()
                .Property(e => e.RefChampBPHautBas)
                .IsUnicode(false);

            modelBuilder.Entity<PRessource>()
                .Property(e => e.Id)
                .IsUnicode(false);

            modelBuilder.Entity<PTypeChamp>()
                .Property(e => e.Id)
                .IsUnicode(false);

            // Optional links from PDicoChamp to a field type and to a unit: their keys
            // PTypeChamp_Id and Unite_Id are non-Unicode, matching the non-Unicode Id columns they
            // reference.
            modelBuilder.Entity<PTypeChamp>()
                .HasMany(e => e.PDicoChamp)
                .WithOptional(e => e.PTypeChamp)
                .HasForeignKey(e => e.PTypeChamp_Id);

            modelBuilder.Entity<Unite>()
                .Property(e => e.Id)
                .IsUnicode(false);

            modelBuilder.Entity<Unite>()
                .HasMany(e => e.PDicoChamp)
                .WithOptional(e => e.Unite)
                .HasForeignKey(e => e.Unite_Id);

            // PTotalisation only gets column settings here; it has no relationship to the other
            // entities in this model.
            modelBuilder.Entity<PTotalisation>()
                .Property(e => e.TypeTotalisation)
                .IsUnicode(false);

            modelBuilder.Entity<PTotalisation>()
                .Property(e => e.NomColonneTotalisation)
                .IsUnicode(false);

            modelBuilder.Entity<PTotalisation>()
                .Property(e => e.NomColonneDateTotalisation)
                .IsUnicode(false);

            modelBuilder.Entity<PTotalisation>()
                .Property(e => e.TitreRapport)
                .IsUnicode(false);

            modelBuilder.Entity<PTotalisation>()
                .Property(e => e.NomFichierRDLC)
                .IsUnicode(false);

            modelBuilder.Entity<PTotalisation>()
                .Property(e => e.NomDataSet)
                .IsUnicode(false);
        }
    }
}
