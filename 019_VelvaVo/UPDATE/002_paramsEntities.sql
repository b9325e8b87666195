-- Schéma SQLite de la base params (paramsEntities), tel que le modèle EF le mappe.
CREATE TABLE IF NOT EXISTS "PCadre" (
  "Id" varchar(50) NOT NULL,
  "PMessage_Id" int NOT NULL,
  "NoLigne" int NOT NULL,
  "NoColonne" int NOT NULL,
  "NbLignes" int NOT NULL,
  "NbColonnes" int NOT NULL,
  "AfficherTitre" bit,
  PRIMARY KEY ("Id")
);
CREATE TABLE IF NOT EXISTS "PChamp" (
  "ElementParent" varchar(50) NOT NULL,
  "NoChamp" int NOT NULL,
  "NoLigne" int,
  "NoColonne" int,
  "NbLigne" int,
  "NbColonne" int,
  "Reftable" varchar(50),
  "RefChamp" varchar(50),
  "Obligatoire" bit,
  "Modifiable" bit,
  "PCadre_Id" varchar(50),
  "PredicatFiltre" nvarchar,
  "Visible" bit,
  PRIMARY KEY ("ElementParent", "NoChamp"),
  FOREIGN KEY ("Reftable", "RefChamp") REFERENCES "PDicoChamp" ("RefTable", "RefChamp"),
  FOREIGN KEY ("PCadre_Id") REFERENCES "PCadre" ("Id")
);
CREATE TABLE IF NOT EXISTS "PDicoChamp" (
  "RefTable" varchar(50) NOT NULL,
  "RefChamp" varchar(50) NOT NULL,
  "PMessage_Id" int,
  "PTypeChamp_Id" varchar(20),
  "RefTableLiaison" varchar(50),
  "RefChampLiaison" varchar(50),
  "RefChampAfficheLiaison" varchar(50),
  "Taille" int,
  "Min" int,
  "Max" int,
  "Precision" int,
  "Unite_Id" varchar(6),
  PRIMARY KEY ("RefTable", "RefChamp"),
  FOREIGN KEY ("RefTable") REFERENCES "PDicoTable" ("RefTable"),
  FOREIGN KEY ("RefTableLiaison") REFERENCES "PDicoTable" ("RefTable"),
  FOREIGN KEY ("PTypeChamp_Id") REFERENCES "PTypeChamp" ("Id"),
  FOREIGN KEY ("Unite_Id") REFERENCES "Unite" ("Id")
);
CREATE TABLE IF NOT EXISTS "PColonne" (
  "ElementParent" varchar(50) NOT NULL,
  "NoColonne" int NOT NULL,
  "Ordre" int,
  "RefTable" varchar(50),
  "RefChamp" varchar(50),
  "RefTableLiaison" varchar(50),
  "Taille" int,
  "Visible" bit,
  "RefChemin" varchar(300),
  PRIMARY KEY ("ElementParent", "NoColonne"),
  FOREIGN KEY ("RefTableLiaison") REFERENCES "PDicoTable" ("RefTable"),
  FOREIGN KEY ("RefTable", "RefChamp") REFERENCES "PDicoChamp" ("RefTable", "RefChamp")
);
CREATE TABLE IF NOT EXISTS "PDicoTable" (
  "RefTable" varchar(50) NOT NULL,
  "PMessage_Id" int,
  "Icone" blob,
  "DonneeLourde" nvarchar(20),
  PRIMARY KEY ("RefTable")
);
CREATE TABLE IF NOT EXISTS "PFenetre" (
  "Id" varchar(50) NOT NULL,
  PRIMARY KEY ("Id")
);
CREATE TABLE IF NOT EXISTS "PMenuTabBouton" (
  "Id" int NOT NULL,
  "PositionNiveau1" int NOT NULL,
  "PositionNiveau2" int,
  "PFenetre_Id" varchar(50),
  "PMessage_Id" int,
  "Icone" blob,
  PRIMARY KEY ("Id"),
  FOREIGN KEY ("PFenetre_Id") REFERENCES "PFenetre" ("Id")
);
CREATE TABLE IF NOT EXISTS "POnglet" (
  "Id" varchar(50) NOT NULL,
  "PFenetre_Id" varchar(50) NOT NULL,
  "Ordre" int,
  "RefEntete" varchar(50),
  "RefTable" varchar(50),
  "RefChampLiaison" varchar(50),
  "RefChampRelation" nvarchar(50),
  PRIMARY KEY ("Id"),
  FOREIGN KEY ("PFenetre_Id") REFERENCES "PFenetre_PFenetre_Detail" ("Id"),
  FOREIGN KEY ("RefEntete") REFERENCES "PDicoTable" ("RefTable"),
  FOREIGN KEY ("RefTable", "RefChampLiaison") REFERENCES "PDicoChamp" ("RefTable", "RefChamp")
);
CREATE TABLE IF NOT EXISTS "PDicoDependance" (
  "RefTableNiveau2" varchar(50) NOT NULL,
  "RefChampNiveau2" varchar(50) NOT NULL,
  "RefTableNiveau1" varchar(50),
  "RefChampNiveau1" varchar(50),
  "Valeur" nvarchar(50),
  PRIMARY KEY ("RefTableNiveau2", "RefChampNiveau2"),
  FOREIGN KEY ("RefTableNiveau1", "RefChampNiveau1") REFERENCES "PDicoChamp" ("RefTable", "RefChamp"),
  FOREIGN KEY ("RefTableNiveau2", "RefChampNiveau2") REFERENCES "PDicoChamp" ("RefTable", "RefChamp")
);
CREATE TABLE IF NOT EXISTS "PTypeChamp" (
  "Id" varchar(20) NOT NULL,
  PRIMARY KEY ("Id")
);
CREATE TABLE IF NOT EXISTS "Unite" (
  "Id" varchar(6) NOT NULL,
  PRIMARY KEY ("Id")
);
CREATE TABLE IF NOT EXISTS "PLangue" (
  "Id" varchar(2) NOT NULL,
  "Libelle" nvarchar(50) NOT NULL,
  "Inversion" bit NOT NULL,
  PRIMARY KEY ("Id")
);
CREATE TABLE IF NOT EXISTS "PMessage" (
  "PLangue_Id" varchar(2) NOT NULL,
  "Id" int NOT NULL,
  "Message" nvarchar(300) NOT NULL,
  "MessageCourt" nvarchar(30),
  "TypeMessage" nvarchar(3),
  "Description" nvarchar(200),
  "Tables" nvarchar(255),
  PRIMARY KEY ("PLangue_Id", "Id"),
  FOREIGN KEY ("PLangue_Id") REFERENCES "PLangue" ("Id")
);
CREATE TABLE IF NOT EXISTS "PRessource" (
  "Id" varchar(20) NOT NULL,
  "PMessage_Id" int,
  "Icone" blob,
  PRIMARY KEY ("Id")
);
CREATE TABLE IF NOT EXISTS "PTotalisation" (
  "TypeTotalisation" varchar(50) NOT NULL,
  "NomColonneTotalisation" varchar(100) NOT NULL,
  "NomColonneDateTotalisation" varchar(100) NOT NULL,
  "NomFichierRDLC" varchar(50) NOT NULL,
  "NomDataSet" varchar(50) NOT NULL,
  "Logo" blob,
  "TitreRapport" varchar(50) NOT NULL,
  "Couleur" int NOT NULL,
  PRIMARY KEY ("TypeTotalisation")
);
CREATE TABLE IF NOT EXISTS "PFenetre_PFenetre_Detail" (
  "Id" varchar(50) NOT NULL,
  "PMessage_Id" int,
  "BPValiderActif" bit,
  "BPAnnulerActif" bit,
  "RefTable" varchar(50),
  "ProportionOnglet" int,
  PRIMARY KEY ("Id"),
  FOREIGN KEY ("Id") REFERENCES "PFenetre" ("Id"),
  FOREIGN KEY ("RefTable") REFERENCES "PDicoTable" ("RefTable")
);
CREATE TABLE IF NOT EXISTS "PFenetre_PFenetre_Liste" (
  "Id" varchar(50) NOT NULL,
  "BPSupprimerActif" bit,
  "BPExporterActif" bit,
  "BPImprimerActif" bit,
  "RefEntete" varchar(50),
  "RefTable" varchar(50),
  "BPConsulter" varchar(50),
  "BPAjouter" varchar(50),
  "BPModifier" varchar(50),
  "RefChampBPHautBas" varchar(50),
  "PMessage_Id" int,
  "Filtre" nvarchar,
  "FiltreCache" nvarchar,
  "ColonneOrdre" nvarchar,
  "Inverse" bit,
  "StyleLigne" nvarchar,
  "StyleCellule" nvarchar,
  "NombreDeLignes" int,
  "Icone" blob,
  PRIMARY KEY ("Id"),
  FOREIGN KEY ("Id") REFERENCES "PFenetre" ("Id"),
  FOREIGN KEY ("RefEntete") REFERENCES "PDicoTable" ("RefTable"),
  FOREIGN KEY ("RefTable") REFERENCES "PDicoTable" ("RefTable")
);
CREATE TABLE IF NOT EXISTS "PFenetre_PFenetre_Unique" (
  "Id" varchar(50) NOT NULL,
  "PMessage_Id" int,
  "Icone" blob,
  PRIMARY KEY ("Id"),
  FOREIGN KEY ("Id") REFERENCES "PFenetre" ("Id")
);
CREATE TABLE IF NOT EXISTS "POnglet_POnglet_Detail" (
  "Id" varchar(50) NOT NULL,
  PRIMARY KEY ("Id"),
  FOREIGN KEY ("Id") REFERENCES "POnglet" ("Id")
);
CREATE TABLE IF NOT EXISTS "POnglet_POnglet_Liste" (
  "Id" varchar(50) NOT NULL,
  "BPSupprimerActif" bit,
  "BPExporterActif" bit,
  "BPImprimerActif" bit,
  "BPConsulter" varchar(50),
  "BPAjouter" varchar(50),
  "BPModifier" varchar(50),
  "RefChampBPHautBas" varchar(50),
  "PMessage_Id" int,
  "FiltreCache" nvarchar,
  "ColonneOrdre" nvarchar,
  "Inverse" bit,
  "StyleLigne" nvarchar,
  "StyleCellule" nvarchar,
  "NombreDeLignes" int,
  "Icone" blob,
  PRIMARY KEY ("Id"),
  FOREIGN KEY ("Id") REFERENCES "POnglet" ("Id")
);
