-- Libellés des tables que lisent les messages des bornes et les alarmes du service VelvaVo (MessagesBorne, avec les lignes
-- PDicoTable du script 005_paramsEntities_libelles.sql). Rejouable (INSERT OR IGNORE).
INSERT OR IGNORE INTO "Z_PersoTable" ("Id", "Libelle", "Actif", "Table") VALUES
('FLstFGBadge', 'Badge', 1, 'FGBadge'),
('FLstFGVehicule', 'Véhicule', 1, 'FGVehicule'),
('FLstFGDestination', 'Destination', 1, 'FGDestination'),
('FLstFGSensMouvement', 'Sens du mouvement', 1, 'FGSensMouvement'),
('FLstPBPlanning', 'Planning', 1, 'PBPlanning'),
('FLstPMPont', 'Pont', 1, 'PMPont'),
('FLstPMPointAcces', 'Point d''accès', 1, 'PMPointAcces'),
('FLstPMPointPassage', 'Point de passage', 1, 'PMPointPassage');
