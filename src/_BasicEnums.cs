/// <summary>
/// Defines int-backed enums with explicit values, so each name maps to a fixed integer that can be
/// stored, compared or used as an array index. Most follow one shape: None at 0, so a default or
/// unset field reads as None; members numbered one after another; and a final Length member equal
/// to the count of the values before it. A few put a real choice at 0 instead of None, several have
/// no Length member, and some add aliases that reuse an existing value. No enum here is a bit mask;
/// every value is a plain sequential number.
/// </summary>
public enum AttitudeFactorType: int{ None=0, OriginalInherentDislike=1, OriginalInherentLike=2, War=3, PirateAttack=4, ShipKillOutsideWar=5, Pity=6, InvertedPity=7, PoorPublicOrder=8, OurCoupPositive=9, OurCoupNegative=10, DeclarationOfWar=11, EnemyOfMyEnemy=12, FriendOfMyFriend=13, GratefulForTechnology=14, PlanetEnvy=15, Warmonger=16, Weakling=17, WellbeingAdmiration=18, CommercePartner=19, FoundingPartner=20, FuzzyPacifism=21, TheQueenIsDead=22, SuspicionOfConspiracy=23, HatesWimps=24, FearsBullies=25, HappyToAssist=26, GratefulForAssistance=27, ResentfulOfAssistance=28, ResentfulOfIntrusionIntoLocalSpace=29, DestroyedOurSpaceInstallations=30, HeardRumorsPositive=31, HeardRumorsNegative=32, ActsOfTerrorism=33, AnnoyedAtEscapingPOWs=34, ImpressedByEscapingPOWs=35, AngryAtPOWDeaths=36, DisgustedAtWarCrimes=37, ImpressedByWarCrimes=38, TheyHateUs=39, TheyLikeUs=40, GasGiantIgnitionAttempt=41, FearEmpire=42, SmugglerEmpire=43, BetrayedByFederation=44, JointFederationMembership=45, WeNeedToStickTogether=46, LikesTotalWar=47, DislikesTotalWar=48, Length=49}
/// <summary>
/// Values rise from Hate3 (1) through Neutral (4) to Love3 (7), so comparing values orders them
/// along that scale and Neutral sits three steps from each end. Length is 8, which counts None, so
/// an array indexed by these values needs eight slots.
/// </summary>
public enum AttitudeRangeType: int{ None=0, Hate3=1, Hate2=2, Hate1=3, Neutral=4, Love1=5, Love2=6, Love3=7, Length=8}
/// <summary>
/// There is no Length member here, so nothing in the enum gives its count; the highest value is
/// SecondaryKeyboardDisplay at 2.
/// </summary>
public enum BindingDisplayPurpose: int{ None=0, AbilityBarMouseBind=1, SecondaryKeyboardDisplay=2}
/// <summary>
/// Length is 22 because it also counts None at 0. An array of Length entries therefore has a slot
/// for None that no real font uses, and EarthADGradientColored (21) is the last valid index.
/// </summary>
public enum BitmapFontType: int{ None=0, SommetBlackTinyPlain=1, UnispaceBlackOutline=2, UnispaceColoredSmall=3, UnispaceWhite=4, UnispaceWhiteSmall=5, UnispaceWhiteTiny=6, ZektonBlackOutline=7, ZektonColoredSmall=8, ZektonWhite=9, ZektonWhiteSmall=10, ZektonWhiteSmallSharp=11, ZektonWhiteTiny=12, ZektonWhiteBold=13, ZektonWhiteSmallForParagraphs=14, ZektonWhiteBoldForParagraphs=15, ZektonWhiteBoldForParagraphsTight=16, EarthADGradient=17, EarthADNormal=18, EarthADSmallCaps=19, UnispaceTabHeader=20, EarthADGradientColored=21, Length=22}
/// <summary>
/// Low, Medium and High rise in value from 1 to 3, so a larger number compares as a higher
/// priority. None (0) falls below Low in any such comparison.
/// </summary>
public enum BleatPriority: int{ None=0, Low=1, Medium=2, High=3, Length=4}
public enum BleatType: int{ None=0, FirstRaceInSpace=1, SecondRaceGetsIntoSpace=2, OtherRacesGetIntoSpace=3, LastRaceGetsIntoSpace=4, RaceDeclaresWarOfAggression=5, RaceDeclaresWarOfDefense=6, ConstructionCompleteOnPlanet=7, MoonColonizedAtPlanet=8, ResearchCompletedByRace=9, RaceWipesOutAnother=10, RaceWantsAResource=11, RaceDoesntLikePlayer=12, LargestMilitary=13, AttackedByPirates=14, DiseaseBreaksOut=15, NewSkylaxianSenateSpeaker=16, SkylaxianElection=17, NewThoraxianHiveQueen=18, LostAShip=19, VaccineIsDiscovered=20, InternalWarStarts=21, Length=22}
/// <summary>
/// Length is 6, one more than SolarUnity (5), because None at 0 is counted as well.
/// </summary>
public enum BoarineRegentPriority: int{ None=0, Defense=1, Population=2, Economy=3, Infighting=4, SolarUnity=5, Length=6}
public enum BribeType: int{ None=0, RoboticPersonalAssistant=1, BookOfCael=2, WoodValleyVenisonSteak=3, ChaliceOfRikhas=4, DaggerOfArgheg=5, ShieldOfArgheg=6, RawAspMeat=7, NytakMireTeak=8, CircletOfViGrelciol=9, BourForestCocoa=10, RiskelCastlePaleAle=11, UncsannableHandheldPhaser=12, SorulDarkChocolate=13, OorulGoat=14, GiantMarmot=15, DornaFamilyPortrait=16, ElpoStraplessGown=17, KE43Rover=18, KE43Yacht=19, VacationHome=20, Length=21}
/// <summary>
/// Crucial is an alias for High and shares the value 2, so it adds no slot: Length stays 3 (None,
/// Normal, High). A BuildingPriority holding 2 compares equal to both names, and .NET does not
/// define which of the two names ToString returns for it.
/// </summary>
public enum BuildingPriority: int{ None=0, Normal=1, High=2, Length=3, Crucial=High}
/// <summary>
/// The three values match the first three of ContractConclusionType by name and number
/// (NotConcluded 0, Won 1, Lost 2). Casting through int between the two enums therefore keeps the
/// outcome. NotConcluded is the default for an unset field.
/// </summary>
public enum CampaignConclusionType: int{ NotConcluded=0, Won=1, Lost=2}
/// <summary>
/// Unrecognized takes 0, so a default ClickType means the click was not classed as Left, Right or
/// Middle. There is no Length member.
/// </summary>
public enum ClickType: int{ Unrecognized=0, Left=1, Right=2, Middle=3}
public enum CloakingType: int{ None=0, Cloaking=1, Shadow=2}
/// <summary>
/// There is no None member: YouAreSoOP is 0, so an uninitialized or default CombatDifficultyType is
/// that level, not an unset marker. Misery (4) is the highest, and Length is 5.
/// </summary>
public enum CombatDifficultyType: int{ YouAreSoOP=0, Easy=1, Normal=2, Hard=3, Misery=4, Length=5}
public enum CombatLocationType: int{ None=0, EmptySpace=1, AsteroidBelt=2, IceBelt=3, Orbit_Terrestrial=4, Orbit_OverIndustrialized=5, Orbit_TransitionDesert=6, Orbit_IceDwarf=7, Orbit_DenseTurbulent=8, Orbit_HeliosalDesert=9, Orbit_IronSilicate=10, Orbit_Molten=11, Orbit_HypertonicGasGiant=12, Orbit_GaussGasGiant=13, Orbit_EquatorialRing=14, NearMilitaryOutpost=15, NearNonMilitaryOutpost=16, Length=17}
/// <summary>
/// There is no Length member, so code cannot size an array from this enum. OptionalCompressed (4)
/// is the highest value.
/// </summary>
public enum CompressionType: int{ None=0, AlwaysCompressed=1, AlwaysCompressedUnlessLowCompression=2, UsuallyCompressed=3, OptionalCompressed=4}
public enum ConductType: int{ None=0, GhostMode=1, Length=2}
/// <summary>
/// Every value is written out explicitly. A new member must take the next free number before
/// Length, and Length must rise by one, or Length will no longer equal the count of values below
/// it. Currently the values run 0 to 108 and Length is 109.
/// </summary>
public enum ConsequenceType: int{ None=0, PlantFalseEvidenceOfInternationalConspiracy_Success=1, PlantFalseEvidenceOfInternationalConspiracy_Failure=2, PlantFalseEvidenceOfInternationalConspiracy=3, DefendPlanetFromSplinterFaction=4, JoinFederation=5, AttackAnotherRace=6, StopAttacking=7, SenatorialElectionRecall=8, AccelerateWarshipMobilization=9, HireSaboteurs=10, InciteResistance=11, PrisonBreak=12, RepairOutpost=13, HireSaboteursAgainstMoonColony=14, ColonizeMoon=15, BrokerTradeRoute=16, BreakOffTradeRoute=17, ImposeTariffAgainstPlanet=18, EliminateTariffAgainstPlanet=19, InvestInInfrastructure=20, RaidTraderConvoy=21, GiftRawResources=22, SmuggleInResistanceFighters=23, RaidPlanetForTechnology=24, GiftPlanetaryTechnology=25, AttackSkylaxianSenate=26, AttackSkylaxianSenate_Speaker=27, AttackAndorParliament=28, AttackAndorParliament_PartyLeader=29, BuyBlackmailAgainstBurlusts=30, HireBurlustSpies=31, PrioritizeProductionOfWorkers=32, RecallRaidShips=33, RaidPirateConvoyForLootWithHelp=34, MakeImpassionedSpeechForParty=35, MakeConvincingArgumentsAgainstParty=36, BoostTradeFleetsBetweenPlanets=37, ResearchSpecificTechnology=38, StymieAllWarshipProduction=39, SootheWarlust=40, PacifyPirateBase=41, DeployTerraformingKit=42, ReserarchAndDistributeVaccine=43, ChallengePrimeWarlordToDuel=44, ChallengeNonPrimeWarlordToDuel=45, LeverageCost=46, PeltianVotingProxiesCost=47, BargainingPowerCost=48, ConsumesShipType=49, AddedBPCostFromMeddling=50, BargainingPowerReward=51, Commission=52, PeltianVotingProxies=53, BecameSpacefaring=54, GainLeverage=55, LostAllLeverage=56, AlienDied=57, ImmediatelyChangeRCITrend_Positive=58, ImmediatelyChangeRCITrend_Negative=59, ShiftRCIValue_Positive=60, ShiftRCIValue_Negative=61, GainedAttitude=62, LostAttitude=63, GainedPilot=64, GainedSquadronSlot=65, PirateBaseDestroyed=66, CapturedHullTech=67, GaveOutpost=68, CapturedOutpost=69, DestroyedOutpost=70, AFADemonstratorsNeutralized=71, BombPlanet=72, RaidPlanetForShipDesign=73, GiftShipDesign=74, BuyInformant=75, HelpResearch=76, HireBioTerrorists=77, LostShip=78, ShareTechWithOtherRace=79, BuiltBuilding=80, GainedInfluence=81, LostInfluence=82, SearchForHydralTechnology=83, AFAInsurgentsKilled=84, AFAInsurgentsAdded=85, GainBPHostileStyle=86, GainBPFriendlyStyle=87, FreeFlagshipRepairs=88, FlagshipRepairs=89, PopulationKilled=90, StockpileDestroyed=91, PlanetOrRaceModifierAdded=92, UncolonizedMoonConsumedAtThisPlanet=93, SellRawResources=94, BuyBribeItem=95, SellBribeItem=96, PlanetChangedHands=97, PlanetBlewUp=98, PlanetBlewUp_MineUncolonizedMoon=99, PlanetGainedRawResources=100, PlayerGainedRawResources=101, NumberOfMonthsToSuperFastForward=102, NewOutpostConstructed=103, PlanetSpaceJunkRemoved=104, PlanetUnusableLandConverted=105, DispatchBPRangeGained=106, DispatchInfluenceGained=107, DispatchMonthsElapsed=108, Length=109}
public enum ConstellationNodeType: int{ None=0, Turret=1, Asteroid=2, ShipOfASpecificSort=3, Powerup=4, Length=5}
public enum ConstellationStyle: int{ None=0, SingleRing=1, DoubleHalfRing=2, Triangle=3, BidirectionalRing=4, Line=5, Empty=6, Length=7}
public enum ContractCategory: int{ None=0, Normal=1, Political_LocalPlanetIssues=2, Political_Military=3, Political_Trade=4, Political_Federation=5, Political_InterplanetaryRelations=6, Political_Acutian_Transportation=7, Political_Acutian_Communications=8, Political_Acutian_PublicUtilities=9, Political_Acutian_Mining=10, Political_Acutian_Services=11, Political_Acutian_WholesaleTrade=12, Political_Acutian_Finance=13, Political_Acutian_Insurance=14, Political_Acutian_RealEstate=15, Political_Acutian_Construction=16, Political_Acutian_RetailTrade=17, Political_Acutian_Entertainment=18, Political_Acutian_Arts=19, Political_Acutian_Scientific=20, Political_Acutian_Technical=21, Political_Acutian_WasteManagement=22, Political_Acutian_Defense=23, Political_GeneralAgenda=24, Political_Speeches=25, Political_AndorParty_Roboticists=26, Political_AndorParty_Samaritans=27, Political_AndorParty_TradeUnion=28, Political_AndorParty_Technologists=29, Political_AndorParty_Pluralists=30, Political_AndorParty_Federationists=31, Political_AndorParty_Pacifiers=32, Political_AndorParty_Environmentalists=33, Political_AndorParty_Economists=34, Political_AndorParty_Criminologists=35, Political_AndorParty_Pharmacists=36, Political_AndorParty_Peacebrokers=37, Political_AndorParty_Abstainers=38, Political_MilitaryIndustrialComplex=39, Political_PrimeWarlord=40, Political_FirstNonPrimeWarlord=41, Political_SecondNonPrimeWarlord=42, Length=43}
/// <summary>
/// OverButInconclusive (3) is the one value with no counterpart in CampaignConclusionType. Casting
/// 3 to that enum gives an unnamed value, and Enum.IsDefined returns false for it.
/// </summary>
public enum ContractConclusionType: int{ NotConcluded=0, Won=1, Lost=2, OverButInconclusive=3}
/// <summary>
/// Every member is a real choice, and TakeAction is 0, so a default ContractDealExecutionType is
/// TakeAction rather than an unset marker. There is no None or Length member.
/// </summary>
public enum ContractDealExecutionType: int{ TakeAction=0, ExecuteDeal=1, DefendYourself=2, MakeSpeech=3, StartDuel=4, TakeContract=5}
public enum ContractDivision: int{ None=0, AssistLocals=1, HinderLocals=2, BlackMarket=3, Length=4}
/// <summary>
/// The real members end at Political_Blackmail (27), and there is no Length member. None is an
/// alias for Unknown, so both names mean 0 and a default value matches either one.
/// </summary>
public enum ContractSortAndDisplayCategory: int{ Unknown=0, AttackLocalSpaceForces=1, SpaceBasedRaid=2, DamagePlanet=3, HostileIntervention=4, CriminalActivity=5, EventBased=6, JointMission=7, LoneDefense=8, FriendlyIntervention=9, Dispatch=10, Outsourcing=11, InventoryTransfer=12, FlagshipRepairs=13, HydralTech=14, Bribes=15, RawResources=16, Political_War=17, Political_Pirates=18, Political_AFA=19, Political_FederationMembership=20, Political_PlanetaryAdvice=21, Political_Elections=22, Political_Diplomacy=23, Political_Trade=24, Political_ForeignAid=25, Political_Duel=26, Political_Blackmail=27, None=Unknown}
/// <summary>
/// Values run without gaps from 0 to 246, and Length is 247. Like the other enums with a Length
/// member, Length is itself a defined value, so Enum.IsDefined accepts it even though it names no
/// contract.
/// </summary>
public enum ContractType: int{ None=0, SurpriseAttackFleet=1, AttackScienceOutpostDefensiveArmadas=2, AttackManufacturingOutpostDefensiveArmadas=3, AttackMilitaryOutpostArmadas=4, CaptureScienceOutpost=5, CaptureManufacturingOutpost=6, DestroyMilitaryOutpost=7, GiftOutpost=8, SmuggleSpacefaringTech=9, DefendYourselfFromAFAFleet=10, FindAndDestroyPirateBaseWithHelp=11, ActuallyAttackPirateBase=12, HelpDefendAgainstInvaderArmadas=13, HelpInvaderArmadasWithAttack=14, AttackAFAOnFederationPlanet=15, AttackAFAOnNonFederationPlanet=16, Skylaxian_PacifyAFADemonstrators=17, DefendYourselfFromAssassinFleet=18, RaidPlanetForShipDesign=19, GiftShipDesign=20, BuyInformant=21, HelpResearchVaccine=22, HireBioTerrorists=23, DefendPlanetFromSplinterFaction=24, BoostScientificResearch=25, Skylaxian_VoteToJoinExistingFederation=26, Skylaxian_AttackAnotherRace=27, Skylaxian_StopAttacking=28, Skylaxian_DestroyPirateBase=29, Skylaxian_ConvinceOtherRaceToJoinFederation=30, Skylaxian_SenatorialElectionRecall=31, Skylaxian_AccelerateWarshipMobilization=32, Skylaxian_PrioritizeTheEnvironment=33, Skylaxian_Industrialize=34, Skylaxian_InvestInMedicine=35, Skylaxian_CrackDownOnCrime=36, Skylaxian_HugeTaxBreaks=37, Skylaxian_ShareTechWithOtherRace=38, BoostOutpostAndBuildingConstruction=39, HireSaboteurs=40, RepairOutpost=41, HireSaboteursAgainstMoonColony=42, Skylaxian_ColonizeMoon=43, Skylaxian_BrokerTradeRoute=44, Skylaxian_BreakOffTradeRoute=45, Skylaxian_ImposeTariffAgainstPlanet=46, Skylaxian_EliminateTariffAgainstPlanet=47, Skylaxian_CreateFederationWithOtherRace=48, Skylaxian_InvestInInfrastructure=49, RaidTraderConvoy=50, GiftRawResources=51, RaidPlanetForTechnology=52, GiftPlanetaryTechnology=53, AssassinateHiveQueen=54, Thoraxian_PrioritizeTheEnvironment=55, Thoraxian_Industrialize=56, Thoraxian_PrioritizeWorkerHealth=57, Thoraxian_PrioritizeProductionOfWorkers=58, Thoraxian_PrioritizeInfrastructureExpansion=59, Thoraxian_AccelerateWarshipMobilization=60, Thoraxian_ColonizeMoon=61, Thoraxian_AttackAnotherRace=62, Thoraxian_StopAttacking=63, Thoraxian_DestroyPirateBase=64, Thoraxian_RecallRaidShips=65, Thoraxian_BrokerTradeRoute=66, Thoraxian_BreakOffTradeRoute=67, Thoraxian_ImposeTariffAgainstPlanet=68, Thoraxian_EliminateTariffAgainstPlanet=69, Thoraxian_JoinExistingFederation=70, AssassinateEvuckCouncilMember=71, PlantFalseEvidenceOfInternationalConspiracy=72, RaidPirateConvoyForLootWithHelp=73, ActualFight_RaidPirateConvoyForLootWithHelp=74, Evuck_PrioritizeTheEnvironment=75, Evuck_Industrialize=76, Evuck_InvestInMedicine=77, Evuck_CrackDownOnCrime=78, Evuck_AccelerateWarshipMobilization=79, Evuck_HugeTaxBreaks=80, Evuck_ColonizeMoon=81, Evuck_InvestInInfrastructure=82, Evuck_AttackAnotherRace=83, Evuck_StopAttacking=84, Evuck_DestroyPirateBase=85, Evuck_BrokerTradeRoute=86, Evuck_BreakOffTradeRoute=87, Evuck_ImposeTariffAgainstPlanet=88, Evuck_EliminateTariffAgainstPlanet=89, Evuck_CreateFederationWithOtherRace=90, Evuck_PacifyAFADemonstrators=91, Evuck_VoteToJoinExistingFederation=92, Peltian_PrioritizeTheEnvironment=93, Peltian_Industrialize=94, Peltian_InvestInMedicine=95, Peltian_CrackDownOnCrime=96, Peltian_AccelerateWarshipMobilization=97, Peltian_ColonizeMoon=98, Peltian_InvestInInfrastructure=99, Peltian_AttackAnotherRace=100, Peltian_StopAttacking=101, Peltian_DestroyPirateBase=102, Peltian_BrokerTradeRoute=103, Peltian_ShareTechWithOtherRace=104, Peltian_BreakOffTradeRoute=105, Peltian_ImposeTariffAgainstPlanet=106, Peltian_EliminateTariffAgainstPlanet=107, Peltian_PacifyAFADemonstrators=108, Peltian_VoteToJoinExistingFederation=109, AssassinateBoarineRegent=110, AttackSkylaxianSenate=111, AttackAndorParliament=112, HelpConstructAcutianIndustrialBuilding=113, Boarine_Industrialize=114, Boarine_InvestInMedicine=115, Boarine_CrackDownOnCrime=116, Boarine_AccelerateWarshipMobilization=117, Boarine_ColonizeMoon=118, Boarine_InvestInInfrastructure=119, Boarine_AttackAnotherRace=120, Boarine_StopAttacking=121, Boarine_DestroyPirateBase=122, Boarine_CreateFederationWithOtherRace=123, Boarine_PacifyAFADemonstrators=124, Boarine_VoteToJoinExistingFederation=125, SubvertRelationsBetweenRaces=126, EncourageRelationsBetweenRaces=127, Acutian_PrioritizeTheEnvironment=128, Acutian_Industrialize=129, Acutian_InvestInMedicine=130, Acutian_CrackDownOnCrime=131, Acutian_AccelerateWarshipMobilization=132, Acutian_HugeTaxBreaks=133, Acutian_ColonizeMoon=134, Acutian_InvestInInfrastructure=135, Acutian_AttackAnotherRace=136, Acutian_StopAttacking=137, Acutian_DestroyPirateBase=138, Acutian_BrokerTradeRoute=139, Acutian_ShareTechWithOtherRace=140, Acutian_BreakOffTradeRoute=141, Acutian_ImposeTariffAgainstPlanet=142, Acutian_EliminateTariffAgainstPlanet=143, Acutian_CreateFederationWithOtherRace=144, Acutian_PacifyAFADemonstrators=145, Acutian_VoteToJoinExistingFederation=146, Acutian_ConvinceOtherRaceToJoinFederation=147, DumpToxicWasteOnPlanet=148, UndermineRivalEconomy=149, Andor_BrokerTradeRoute=150, Andor_ShareTechWithOtherRace=151, Andor_BreakOffTradeRoute=152, Andor_ColonizeMoon=153, Andor_CreateFederationWithOtherRace=154, Andor_VoteToJoinExistingFederation=155, Andor_PrioritizeTheEnvironment=156, Andor_Industrialize=157, Andor_InvestInMedicine=158, Andor_AccelerateWarshipMobilization=159, Andor_InvestInInfrastructure=160, MakeImpassionedSpeechForParty=161, MakeConvincingArgumentsAgainstParty=162, IndustrializeAllRobots=163, HelpAcutiansSolveCrime=164, AccelerateMechanizedWarshipMobilization=165, InvestInMechanizedInfrastructure=166, HelpAcutianWarEffort=167, SendEnvironmentalAid=168, SendEconomicAid=169, SendMedicalAid=170, SendPeacekeepers=171, SendWarshipEngineers=172, BoostTradeFleetsBetweenPlanets=173, AidOtherPlanetInColonizingMoon=174, ResearchSpecificTechnology=175, DistributeEnvironmentalBoosters=176, DistributeFinancialAid=177, DistributeMedicalTechnicians=178, DistributeEntertainmentPackages=179, StymieAllWarshipProduction=180, PacifyDistantAFADemonstrators=181, SpeakOnYourBehalf=182, Andor_ConvinceOtherRaceToJoinFederation=183, SootheWarlust=184, BrokerTruce=185, PacifyPirateBase=186, DeployTerraformingKit=187, Andor_DestroyAPirateBase=188, ReserarchAndDistributeVaccine=189, Burlust_AccelerateWarshipMobilization=190, Burlust_InvestInInfrastructure=191, Burlust_AttackAnotherRace=192, Burlust_StopAttacking=193, Burlust_DestroyPirateBase=194, Burlust_ChallengePrimeWarlordToDuel=195, Burlust_ChallengeFirstNonPrimeWarlordToDuel=196, Burlust_ChallengeSecondNonPrimeWarlordToDuel=197, Burlust_BlackmailPrimaryWarlord=198, Burlust_BlackmailFirstNonPrimeWarlord=199, Burlust_BlackmailSecondNonPrimeWarlord=200, Burlust_HandOverIncriminatingEvidenceToPrimeWarlord=201, Burlust_HandOverIncriminatingEvidenceToFirstNonPrimeWarlord=202, Burlust_HandOverIncriminatingEvidenceToSecondNonPrimeWarlord=203, Burlust_PutInAWordWithYourBossFirstNonPrime=204, Burlust_PutInAWordWithYourBossSecondNonPrime=205, Burlust_ConvinceToJoinStrongFederation=206, Burlust_CreateStrongFederation=207, Burlust_PressureToJoinFederation=208, Evuck_BuyBlackmailAgainstBurlusts=209, Burlust_BuyGossip=210, Burlust_HireBurlustSpies=211, Burlust_AssassinatePrimeWarlord=212, Burlust_AssassinateFirstNonPrimeWarlord=213, Burlust_AssassinateSecondNonPrimeWarlord=214, SmuggleInResistanceFighters=215, InciteResistance=216, PrisonBreak=217, Peltian_CreateFederationForSafety=218, ActuallyAttackCapturableOutpost=219, ActuallyAttackDestructibleOutpost=220, SearchNearbyIceBeltForHydralTechnology=221, ActualFight_SearchNearbyIceBeltForHydralTechnology=222, SearchNearbyAsteroidBeltForHydralTechnology=223, ActualFight_SearchNearbyAsteroidBeltForHydralTechnology=224, AttackPlanetaryDefensiveArmadasWithHelp=225, FirstBattle=226, HoldOffOverwhelmingAttack=227, AssistOrbitalBombardment=228, ActualFight_AttackAFA=229, BuyRepairs=230, BuyHydralTech=231, LaunchPlanetcrackerAtPlanet=232, AttackPlanetaryDefensiveArmadasOnYourOwn=233, BuyBribeItem=234, SellBribeItem=235, SellRawResources=236, DestroySpyProbes=237, AttackSmugglers=238, MineUncolonizedMoon=239, ResearchTechnology=240, SpaceOutpostDevelopment=241, PropertyDevelopment=242, HarvestSpaceJunk=243, ExpandUsableLandArea=244, AssistWithArmadaConstruction=245, TacticalSupportForResistanceFighters=246, Length=247}
/// <summary>
/// KeyboardAction is 0, so it is the value any unset ControlMode takes.
/// </summary>
public enum ControlMode: int{ KeyboardAction=0, GamepadAction=1}
/// <summary>
/// _TheMax is an alias of Length (19). The numbers pair with CustomAxisInternal: an axis with
/// internal value n has its two directions at 2n−1 and 2n. For example, Horizontal (1) gives Left 1
/// and Right 2, a3rd (3) gives Positive3rd 5 and Negative3rd 6, and Scrollwheel (9) gives
/// ScrollwheelUp 17 and ScrollwheelDown 18.
/// </summary>
public enum CustomAxis: int{ None=0, Left=1, Right=2, Up=3, Down=4, Positive3rd=5, Negative3rd=6, Positive4th=7, Negative4th=8, Positive5th=9, Negative5th=10, Positive6th=11, Negative6th=12, Positive7th=13, Negative7th=14, Positive8th=15, Negative8th=16, ScrollwheelUp=17, ScrollwheelDown=18, Length=19, _TheMax=Length}
/// <summary>
/// Each value from 1 to 9 matches a pair of CustomAxis values, 2n−1 and 2n. _TheMax shares Length's
/// value of 10, so both names give the same count.
/// </summary>
public enum CustomAxisInternal: int{ None=0, Horizontal=1, Vertical=2, a3rd=3, a4th=4, a5th=5, a6th=6, a7th=7, a8th=8, Scrollwheel=9, Length=10, _TheMax=Length}
/// <summary>
/// Length is 10, counting None, so Piercing (9) is the last valid index in an array sized by
/// Length.
/// </summary>
public enum DamageType: int{ None=0, Ballistic=1, Tracking=2, Gravity=3, Deployment=4, Laser=5, Energy=6, Ion=7, Concussive=8, Piercing=9, Length=10}
/// <summary>
/// Sizes are not grouped by number: SpaceJunkSmall1 to SpaceJunkLarge3 run 18 to 26, and further
/// Small, Medium and Large space junk follow at 27 to 44. A range check such as 18–20 for small
/// space junk would therefore miss 27–32.
/// </summary>
public enum DebrisType: int{ None=0, AsteroidSmall1=1, AsteroidSmall2=2, AsteroidMedium1=3, AsteroidMedium2=4, AsteroidMedium3=5, AsteroidMedium4=6, AsteroidLarge1=7, AsteroidHuge1=8, AsteroidHuge2=9, IceChunkSmall1=10, IceChunkMedium1=11, IceChunkMedium2=12, IceChunkMedium3=13, IceChunkLarge1=14, IceChunkLarge2=15, IceChunkLarge3=16, IceChunkLarge4=17, SpaceJunkSmall1=18, SpaceJunkSmall2=19, SpaceJunkSmall3=20, SpaceJunkMedium1=21, SpaceJunkMedium2=22, SpaceJunkMedium3=23, SpaceJunkLarge1=24, SpaceJunkLarge2=25, SpaceJunkLarge3=26, SpaceJunkSmall4=27, SpaceJunkSmall5=28, SpaceJunkSmall6=29, SpaceJunkSmall7=30, SpaceJunkSmall8=31, SpaceJunkSmall9=32, SpaceJunkMedium4=33, SpaceJunkMedium5=34, SpaceJunkMedium6=35, SpaceJunkMedium7=36, SpaceJunkMedium8=37, SpaceJunkMedium9=38, SpaceJunkLarge4=39, SpaceJunkLarge5=40, SpaceJunkLarge6=41, SpaceJunkLarge7=42, SpaceJunkLarge8=43, SpaceJunkLarge9=44, Length=45}
/// <summary>
/// ZenmevelDebugLog is 0, so it is the default destination.
/// </summary>
public enum DebugLogDestination: int{ ZenmevelDebugLog=0, ChunkGenTimes=1}
/// <summary>
/// Length is 10, one more than TheFuzz (9), because None at 0 is counted.
/// </summary>
public enum DiseaseType: int{ None=0, MaggotPox=1, Teethworms=2, BlackBubbles=3, Redrash=4, PlumpingTubers=5, i42=6, LxA=7, Adai4870=8, TheFuzz=9, Length=10}
/// <summary>
/// There is no Length member, and Ultimate (13) is the highest value. Code that needs a count or an
/// upper bound for this enum has to take it from Ultimate, not from a Length entry.
/// </summary>
public enum DisplayOnlySortGroup: int{ None=0, SpaceMilitaryPower=1, ScienceBoost=2, ConstructionBoost=3, Buildings=4, GroundMilitary=5, MajorPlanetaryStructures=6, PlanetaryImprovement=7, PopulationGrowth=8, Safety=9, SpaceMilitarySpeed=10, Vaccines=11, Penultimate=12, Ultimate=13}
