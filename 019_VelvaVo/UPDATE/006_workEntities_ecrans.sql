-- Données des écrans du client dans la base work : les actions (Z_Action) et les droits de l'utilisateur ADMIN sur chaque
-- écran du menu (Z_DroitsUtilisateur), les historiques personnalisables et exportables (Z_PersoTable, d'Id la liste :
-- l'écran d'export propose ces tables ; celles des badges et des véhicules sont dans les scripts 005_). Rejouable (INSERT OR IGNORE).
INSERT OR IGNORE INTO "Z_Action" ("Id", "Description") VALUES
(1, 'Consulter'),
(2, 'Ajouter'),
(3, 'Modifier'),
(4, 'Supprimer'),
(5, 'Imprimer'),
(6, 'Exporter'),
(100, 'Accès'),
(101, 'Maintenance de la base de données'),
(102, 'Informations complètes'),
(103, 'Saisie de la clé logiciel'),
(104, 'Maintenance des services'),
(105, 'Affectation des ponts au poste'),
(107, 'Pesée : tous les fichiers'),
(108, 'Génération des bordereaux');
INSERT OR IGNORE INTO "Z_DroitsUtilisateur" ("Z_Utilisateur_Id", "PFenetre_Id", "Z_Action_Id", "Actif")
SELECT 'ADMIN', f.column1, a."Id", 1 FROM (VALUES
  ('FUniSupervision'),
  ('FUniPesee'),
  ('FUniPriseTare'),
  ('FUniReconstructionPeseesAutonomes'),
  ('FLstFHPesees'),
  ('FLstFHApport'),
  ('FLstFHAcces'),
  ('FLstFHLotPeseesBenne'),
  ('FLstFHBordereau'),
  ('FLstFHPiece'),
  ('FUniFHLotPiece'),
  ('FUniLstV_BL'),
  ('FUniLstV_BL_EnAttente'),
  ('FLstFGVehicule'),
  ('FLstFGTiers'),
  ('FLstFGProduit'),
  ('FLstFGTransporteur'),
  ('FLstFGBadge'),
  ('FUniTotalisation'),
  ('FUniExport'),
  ('FLstPAActivite'),
  ('FDetPGParametre'),
  ('FLstZ_Utilisateur'),
  ('FUniDetZ_PersoTable'),
  ('FUniParametrageSynchroService'),
  ('FLstFHLotPiece'),
  ('FLstV_BL'),
  ('FUniInformation'),
  ('FUniMaintenance')) f
CROSS JOIN "Z_Action" a WHERE a."Id" <= 6;
INSERT OR IGNORE INTO "Z_DroitsUtilisateur" ("Z_Utilisateur_Id", "PFenetre_Id", "Z_Action_Id", "Actif") VALUES
('ADMIN', 'FUniInformation', 100, 1),
('ADMIN', 'FUniInformation', 102, 1),
('ADMIN', 'FUniInformation', 103, 1),
('ADMIN', 'FUniMaintenance', 100, 1),
('ADMIN', 'FUniMaintenance', 101, 1),
('ADMIN', 'FUniMaintenance', 104, 1),
('ADMIN', 'FUniMaintenance', 105, 1),
('ADMIN', 'FUniParametrageSynchroService', 100, 1),
('ADMIN', 'FLstZ_Utilisateur', 100, 1),
('ADMIN', 'FUniPesee', 107, 1),
('ADMIN', 'FLstFHBordereau', 108, 1);
INSERT OR IGNORE INTO "Z_PersoTable" ("Id", "Libelle", "Actif", "Table") VALUES
('FLstFHPesees', 'Pesées', 1, 'FHPesees'),
('FLstFHApport', 'Apports', 1, 'FHApport'),
('FLstFHAcces', 'Accès', 1, 'FHAcces'),
('FLstFHLotPeseesBenne', 'Lots de pesées benne', 1, 'FHLotPeseesBenne'),
('FLstFHBordereau', 'Bordereaux de suivi des déchets', 1, 'FHBordereau'),
('FLstFHPiece', 'Pièces', 1, 'FHPiece');
