-- Tables dont les messages des bornes et les alarmes du service VelvaVo lisent le libellé (MessagesBorne : une ligne PDicoTable
-- par table, son libellé dans Z_PersoTable, script 005_workEntities_libelles.sql), avec le texte du dictionnaire que lisent les
-- écrans (fil d'Ariane des listes, messages d'erreur ; textes 11101, 45228, 60103, 10108 des scripts 004_ et 006_).
-- Rejouable (INSERT OR IGNORE).
INSERT OR IGNORE INTO "PMessage" ("PLangue_Id", "Id", "Message") VALUES
('FR', 45301, 'Véhicule'),
('FR', 45302, 'Sens du mouvement'),
('FR', 45303, 'Planning'),
('FR', 45304, 'Point d''accès');
INSERT OR IGNORE INTO "PDicoTable" ("RefTable", "PMessage_Id") VALUES
('FGBadge', 11101),
('FGVehicule', 45301),
('FGDestination', 45228),
('FGSensMouvement', 45302),
('PBPlanning', 45303),
('PMPont', 60103),
('PMPointAcces', 45304),
('PMPointPassage', 10108);
