-- Tables dont les messages des bornes et les alarmes du service VelvaVo lisent le libellé (MessagesBorne : une ligne PDicoTable
-- par table, son libellé dans Z_PersoTable, script 005_workEntities_libelles.sql). Rejouable (INSERT OR IGNORE).
INSERT OR IGNORE INTO "PDicoTable" ("RefTable") VALUES
('FGBadge'),
('FGVehicule'),
('FGDestination'),
('FGSensMouvement'),
('PBPlanning'),
('PMPont'),
('PMPointAcces'),
('PMPointPassage');
