/*
 * Holds the game's prefabs in one MonoBehaviour and turns small integer ids into those prefabs. On
 * Awake it publishes itself as the static s. It then fills the items, pois and roads arrays from
 * Inspector-wired fields, so that an enum member's numeric value is its array slot. It also builds
 * the category tree of k nodes over raw item ids and maps CarType values to body item ids. Item,
 * Road and Building return the prefab for an id, or a fixed error prefab when the id is out of
 * range or its slot is empty. The repair and clean tables are fixed boolean grids indexed by their
 * own enums.
 */
using UnityEngine;

/// <summary>
/// Awake overwrites the static s, so if several instances exist, other code reaches the one whose
/// Awake ran last. Every id handled here is a plain int whose meaning comes from the enums i, k, r,
/// b and CarType declared further down.
/// </summary>
public class itemdatabase : MonoBehaviour {
		/// <summary>
		/// Set to this component at the start of Awake and not cleared anywhere here; it is null
		/// until some instance's Awake has run.
		/// </summary>
		public static itemdatabase s;
		/// <summary>
		/// Prefab per item id, indexed by (int)i. ItemInit replaces any array set in the Inspector
		/// with one sized to the member count of i, 417 with the enum as written, so ids run from 0
		/// to 416.
		/// </summary>
		public GameObject[] items;
		/// <summary>
		/// Road prefabs indexed by (int)r; RoadInit sizes this to the five r members.
		/// </summary>
		public GameObject[] roads;
		/// <summary>
		/// Building prefabs indexed by (int)b; BuildingInit sizes this to the 18 b members.
		/// </summary>
		public GameObject[] pois;
		public GameObject[] storms;

		/// <summary>
		/// Fallback item prefab. ItemInit puts it into every slot whose field is null and stores it
		/// directly at slot 404 (i.notfound), and Item returns it for any bad id.
		/// </summary>
		public GameObject gerror;
		/// <summary>
		/// Item prefab fields wired in the Inspector. ItemInit copies each one into a fixed slot,
		/// e.g. gcar01 into 1 and gcar01kesztyutarto into 14. The order in which the fields are
		/// declared plays no part in the ids they get.
		/// </summary>
		public GameObject gcar01;
		public GameObject gcar01full;
		public GameObject gcar01fldoor;
		public GameObject gcar01frdoor;
		public GameObject gcar01rldoor;
		public GameObject gcar01rrdoor;
		public GameObject gcar01frontbumper;
		public GameObject gcar01rearbumper;
		public GameObject gcar01hood;
		public GameObject gcar01trunk;
		public GameObject gcar01engine;
		public GameObject gcar01coolant;
		public GameObject gcar01kmh;
		public GameObject gcar01kesztyutarto;

		public GameObject gcar02;
		public GameObject gcar02full;
		public GameObject gcar02fldoor;
		public GameObject gcar02frdoor;
		public GameObject gcar02rldoor;
		public GameObject gcar02rrdoor;
		public GameObject gcar02frontbumper;
		public GameObject gcar02rearbumper;
		public GameObject gcar02hood;
		public GameObject gcar02trunk;
		public GameObject gcar02engine;
		public GameObject gcar02coolant;
		public GameObject gcar02kmh;
		public GameObject gcar02kesztyutarto;

		public GameObject gcar03;
		public GameObject gcar03full;
		public GameObject gcar03fldoor;
		public GameObject gcar03frdoor;
		public GameObject gcar03frontbumper;
		public GameObject gcar03rearbumper;
		public GameObject gcar03hood;
		public GameObject gcar03trunk;
		public GameObject gcar03engine;
		public GameObject gcar03kmh;

		public GameObject gcar04;
		public GameObject gcar04full;
		public GameObject gcar04fldoor;
		public GameObject gcar04frdoor;
		public GameObject gcar04rldoor;
		public GameObject gcar04rrdoor;
		public GameObject gcar04frontbumper;
		public GameObject gcar04rearbumper;
		public GameObject gcar04hood;
		public GameObject gcar04trunk;
		public GameObject gcar04engine;
		public GameObject gcar04coolant;
		public GameObject gcar04kmh;
		public GameObject gcar04kesztyutarto;
		public GameObject gcar04frame;
		public GameObject gcar04headlight;
		public GameObject gcar04kmhbal;
		public GameObject gcar04kmhjobb;

		public GameObject gcar05;
		public GameObject gcar05full;
		public GameObject gcar05engine;
		public GameObject gcar05coolant;
		public GameObject gcar05rrdoor;
		public GameObject gcar05frdoor;
		public GameObject gcar05rldoor;
		public GameObject gcar05fldoor;
		public GameObject gcar05frontbumper;
		public GameObject gcar05rearbumper;
		public GameObject gcar05hood;
		public GameObject gcar05trunk;
		public GameObject gcar05headlightl;
		public GameObject gcar05headlightr;
		public GameObject gcar05kesztyutarto;
		public GameObject gcar05kmh;
		public GameObject gcar05indicators;

		/// <summary>
		/// These bus01 fields are declared before the car06 ones, yet ItemInit stores them at ids
		/// 104 to 115, right after the car02k block.
		/// </summary>
		public GameObject gbus01;
		public GameObject gbus01full;
		public GameObject gbusheadlight;
		public GameObject gbus01trapdoor;
		public GameObject gbus01wheelfelni;
		public GameObject gbus01wheeltire;
		public GameObject gbus01coolant;
		public GameObject gbus01engine;
		public GameObject gbus01wheelfull;
		public GameObject gbus01kmhspeed;
		public GameObject gbus01kmhrpm;
		public GameObject gbus01kmhstuff;

        public GameObject gbus02;
		public GameObject gbus02full;
        public GameObject gbus02engine;
        public GameObject gbus02coolant;

        public GameObject gbus02FLDoor;
		public GameObject gbus02FRDoor;
		public GameObject gbus02Hood;
		public GameObject gbus02InnerHood;
		public GameObject gbus02kesztyutarto;
		public GameObject gbus02LMirror;
		public GameObject gbus02RMirror;
		public GameObject gbus02FBumper;
		public GameObject gbus02SKukafedel;
		public GameObject gbus02SRearDoor;
		public GameObject gbus02SRoofFedel;
		public GameObject gbus02SFedel;
		public GameObject gbus02Utanfuto;
		public GameObject gbus02UtanfutoFull;
		public GameObject gbus02PlatoAjto;
		public GameObject gbus02Kmh;
		public GameObject gbus02Temp;
		public GameObject gbus02Tank;
		public GameObject gbus02Rpm;

		public GameObject gbus03;
		public GameObject gbus03full;

		public GameObject gbike01;
		public GameObject gbike01full;
		public GameObject gbike01rim;
		public GameObject gbike01tire;
		public GameObject gbike01wheel;
		public GameObject gbike01lmirror;
		public GameObject gbike01rmirror;
		public GameObject gbike01headlight;
		public GameObject gbike01kosar;
		public GameObject gbike01engine;
		public GameObject gbike01kmh;

		public GameObject gcar06;
		public GameObject gcar06full;
		public GameObject gcar06fldoor;
		public GameObject gcar06frdoor;
		public GameObject gcar06hood;
		public GameObject gcar06trunk;
		public GameObject gcar06frontbumper;
		public GameObject gcar06rearbumper;
		public GameObject gcar06kesztyutarto;
		public GameObject gcar06frontframe;
		public GameObject gcar06enginebenzin;
		public GameObject gcar06enginediesel;
		public GameObject gcar06coolant;
		public GameObject gcar06kmh;
		public GameObject gcar06rpm;
		public GameObject gcar06sunroof;
		public GameObject gcar06headlight;

		public GameObject gcar06p;
		public GameObject gcar06pfull;
		public GameObject gcar06prearbumper;
		public GameObject gcar06pfldoor;
		public GameObject gcar06pfrdoor;
		public GameObject gcar06ptrunk;

		public GameObject gcar07;
		public GameObject gcar07full;
		public GameObject gcar07engine;
		public GameObject gcar07coolant;
		public GameObject gcar07FLDoor;
		public GameObject gcar07FRDoor;
		public GameObject gcar07Hood;
		public GameObject gcar07Trunk;
		public GameObject gcar07frontBumper;
		public GameObject gcar07rearBumper;
		public GameObject gcar07kesztyutarto;
		public GameObject gcar07leftMirror;
		public GameObject gcar07rightMirror;
		public GameObject gcar07tire;
		public GameObject gcar07hubcap;
		public GameObject gcar07kmh;
		public GameObject gcar07tirefull;
		public GameObject gcar07tirefelnigumi;

		public GameObject gCar08;
		public GameObject gCar08full;
		
		public GameObject gradio01;
		public GameObject gradio02;

		/// <summary>
		/// Declared after the radios but stored at ids 40 to 42, just after gradio01 at 39.
		/// </summary>
		public GameObject gcar01frontmirror;
		public GameObject gcar01leftmirror;
		public GameObject gcar01rightmirror;

		/// <summary>
		/// Stored at ids 43 to 47; rim, tire, wheel and rimtire categories pick up 43, 44, 46 and
		/// 47 respectively.
		/// </summary>
		public GameObject gmediumwheel01felni;
		public GameObject gmediumwheel01tire;
		public GameObject gmediumwheel01hubcap;
		public GameObject gmediumwheel01full;
		public GameObject gmediumwheel01felnigumi;

		public GameObject gmediumroundheadlight;
		public GameObject gnapellenzo01left;
		public GameObject gnapellenzo01right;

		public GameObject gtowinghook;
		public GameObject gww2compass;

		public GameObject gutanfuto;
		public GameObject gutanfutofull;
		public GameObject gattachable01;
		public GameObject gattachable02;
		public GameObject gattachable03;
		public GameObject gattachable04;
		public GameObject gattachable05;
		public GameObject gattachable06;

		public GameObject gelephant;
		public GameObject gbbgun;
		public GameObject gbbgunammo;
		public GameObject gmagnum;
		public GameObject grevolverammo;
		public GameObject ggeppityu;
		public GameObject ggeppityuammo;
		public GameObject gshotgun1;
		public GameObject gshotgun2;
		public GameObject gshotgun3;
		public GameObject gshotgunammo;
		public GameObject goilcan;
		public GameObject gleszivocso;
		public GameObject gbox01;
		public GameObject gkatana;
		public GameObject gsulyzo01;
		public GameObject glamp01;
		public GameObject gbeergib01;
		public GameObject gbeergib02;
		public GameObject gcactigib01;
		public GameObject gbarrel;
		public GameObject gbeer;
		public GameObject ggascan;
		public GameObject ggep01;
		public GameObject gcigi;
		public GameObject ggold;
		public GameObject glegycsapo;
		public GameObject gmagazin01;
		public GameObject ggazpalack;
		public GameObject graklap;
		public GameObject grubberwoman;
		public GameObject gszifon;
		public GameObject gturd;
		public GameObject gbinoculars;
		public GameObject gbucket;
		public GameObject gdeszka01;
		public GameObject gdeszka02;
		public GameObject gbed01;

		public GameObject gkezdolevel;
		public GameObject gtrophy01;
		public GameObject gpumpkin;

		public GameObject gAttachable07;

		public GameObject gcar03k;
		public GameObject gcar03kfull;
		public GameObject gcar03ktrunk;
		public GameObject gcar03krearseat;

		public GameObject gcar02k;
		public GameObject gcar02kfull;
		public GameObject gcar02ktrunk;
		public GameObject gcar02krearseat;

		public GameObject gattachable08;
		public GameObject gteve01;
		public GameObject gclock01;
		public GameObject gbarszek;

		public GameObject gwc;
		public GameObject gwc01;
		public GameObject gwc02;
		public GameObject gwc03;
		public GameObject gwc04;
		public GameObject gwc05;
		public GameObject gwc06;
		public GameObject gwc07;
		public GameObject gwc08;

		public GameObject gginlamp;
		public GameObject gcrowbar;
		public GameObject gshovel;

		public GameObject gsunglasses;
		public GameObject ghat;
		public GameObject gleg;
		public GameObject grailAnvil;
		public GameObject gbuntetoSapka;

		public GameObject gsoccerball;

		public GameObject gradiator;

		public GameObject gcrated01;
		public GameObject gcrated02;
		public GameObject gcrated03;
		public GameObject gcrated04;
		public GameObject gcrated05;
		public GameObject gcrated06;
		public GameObject gcrated07;
		public GameObject gcrated08;
		public GameObject gcrated09;
		public GameObject gcrated10;
		public GameObject gcrated11;
		public GameObject gcrated12;

		public GameObject gspraypaint01;
		public GameObject gdrotkefe01;
		public GameObject gsponge01;
		public GameObject gportorlo;
		public GameObject gjizzonit;
		public GameObject ghand01;

		public GameObject gszelveny;
		public GameObject gmusicbox;
		public GameObject gplate;

		public GameObject cnyul;

		public GameObject gszalonna;
		public GameObject gzsemle;
		public GameObject gkifli;
		public GameObject gkolbasz;
		public GameObject glinzer;
		public GameObject gcsoki;
		public GameObject gszalcigi;
		public GameObject gfridge;

		public GameObject gbolya;

		public GameObject gbroom01;
		public GameObject gszanko;
		public GameObject gragdoll;

		/// <summary>
		/// car08 part fields, stored at ids 295 to 314, with gthumbleweed placed in the middle at
		/// 312. The car08 body itself, gCar08, is id 275.
		/// </summary>
		public GameObject gcar08Engine;
		public GameObject gcar08FLDoor;
		public GameObject gcar08FRDoor;
		public GameObject gcar08FrontBumper;
		public GameObject gcar08RearBumper;
		public GameObject gcar08Glovebox;
		public GameObject gcar08Hood;
		public GameObject gcar08Trunk;
		public GameObject gcar08LMirror;
		public GameObject gcar08RMirror;
		public GameObject gcar08RadioPlate;
		public GameObject gcar08Simli;
		public GameObject gcar08kmh;
		public GameObject gcar08mph;
		public GameObject gcar08c;
		public GameObject gcar08cFLDoor;
		public GameObject gcar08cFRDoor;
		public GameObject gthumbleweed;
		public GameObject gcar08cTrunk;
		public GameObject gcar08cfull;

		public GameObject gpohar01;
		public GameObject gcsonti;

		public GameObject gmunkas01;

		public GameObject grandomBatFlyer;

		public GameObject gwoodenChair;

		public GameObject goldflashlight;

		public GameObject gkocsog;
		public GameObject gkocsogGib00;
		public GameObject gkocsogGib01;
		public GameObject gkocsogGib02;
		public GameObject gkocsogGib03;
		public GameObject gkocsogGib04;
		public GameObject gkocsogGib05;
		public GameObject gkocsogGib06;
		public GameObject gkocsogGib07;
		public GameObject gkocsogGib08;
		public GameObject gkocsogGib09;
		public GameObject gkocsogGib10;

		public GameObject gbook;

		public GameObject gfedlap;

		public GameObject gbike03;
		public GameObject gbike03full;

		public GameObject gcar10;
		public GameObject gcar10full;
		public GameObject gcar10FLDoor;
		public GameObject gcar10FRDoor;
		public GameObject gcar10RRDoor;
		public GameObject gcar10RLDoor;
		public GameObject gcar10Trunk;
		public GameObject gcar10Hood;
		public GameObject gcar10Engine;
		public GameObject gcar10Coolant;
		public GameObject gcar10Frame;
		public GameObject gcar10Lamp;
		public GameObject gcar10Kmh;
		public GameObject gcar10indicator;
		public GameObject gcar10FrontBumper;
		public GameObject gcar10RearBumper;
		public GameObject gjimmy;
		public GameObject gmetalDetector;
		public GameObject gcar10Kmh2;

		public GameObject gcar10k;
		public GameObject gcar10kfull;
		public GameObject gcar10kRRDoor;
		public GameObject gcar10kRLDoor;
		public GameObject gcar10ktrunk;
		public GameObject gcar10kseat;

		public GameObject gbike03tank1;
		public GameObject gbike03tank2;
		public GameObject gbike03kmh;
		public GameObject gbike03engine;
		public GameObject gbike03rim;
		public GameObject gbike03wheel;
		public GameObject gbike03full2;
		public GameObject gbiketaska;

		public GameObject gcar03tank;

		public GameObject gcar09;
		public GameObject gcar09full;
		public GameObject gcar09RearSeat;
		public GameObject gcar03Fez;
		public GameObject gcar09SlideDoor;
		public GameObject gcar09SideDoor;
		public GameObject gcar09RearDoor;
		public GameObject gcar09FrontBumper;
		public GameObject gcar09RearBumper;
		public GameObject gcar09InnerHood;
		public GameObject gcar09Separator;
		public GameObject gcar09Gril;
		public GameObject gcoffin;
		public GameObject gcar09FRDoor;
		public GameObject gcar09FLDoor;
		public GameObject gcar09RMirror;
		public GameObject gcar09LMirror;
		public GameObject gcar09fullS;
		public GameObject gcar03wheel;

		public GameObject gcar09P;
		public GameObject gcar09Pfull;
		public GameObject gcar09Ptank;
		public GameObject gcar09Ptrunk;
		public GameObject gcar09PtrunkL;
		public GameObject gcar09PtrunkR;

		public GameObject gcar09T;
		public GameObject gcar09Tfull;

		public GameObject gcar09tacho;

		public GameObject gbus02fueltank;
		public GameObject gtrophy02_stark;
		public GameObject gwaterlevel;

		public GameObject gcar11;
		public GameObject gcar11full;
		public GameObject gizzokorte;
		public GameObject gneonkorte;
		public GameObject gbigmirror;
		public GameObject gcar11rimF;
		public GameObject gcar11tireF;
		public GameObject gcar11rimR;
		public GameObject gcar11tireR;
		public GameObject gcar11headlight;
		public GameObject gcar11FLDoor;
		public GameObject gcar11FRDoor;
		public GameObject gcar11Engine;
		public GameObject gcar11Coolant;

		/// <summary>
		/// Building prefabs that BuildingInit copies into pois in the order of enum b. berror is
		/// also what Building returns for a bad id.
		/// </summary>
		public GameObject berror;
		public GameObject bkezdohaz;
		public GameObject bkut;
		public GameObject bbudi;
		public GameObject bbenzinkut01;
		public GameObject bbuszmegallo;
		public GameObject blegjobbbenzinkut;
		public GameObject bmuhely;
		public GameObject bnagybenzinkut;
		public GameObject boldhouse;
		public GameObject boldpetrolstation;
		public GameObject bturrethaz;
		public GameObject bvizmu;
		public GameObject btelefonfulke;
		public GameObject bpost;
		public GameObject bcabin;
		public GameObject byellowfoodkut;
		public GameObject bcastle;

		/// <summary>
		/// Road prefabs that RoadInit copies into roads in the order of enum r. rerror is also
		/// Road's fallback.
		/// </summary>
		public GameObject rerror;
		public GameObject rdesertroad;
		public GameObject rdesertsnowroad;
		public GameObject rgrassroad;
		public GameObject rgrasssnowroad;

		/// <summary>
		/// Category tree indexed by (int)k and filled by CategoryInit. Entries hold raw item ids or
		/// raw indices of other entries, not prefabs.
		/// </summary>
		public category[] categories;
		/// <summary>
		/// Node of the category tree. After any of the first three constructors, exactly one of
		/// items and categories is set and the other is null; the last two constructors set both
		/// from their arguments. In every call CategoryInit makes, a chance array has the same
		/// length as the list it belongs to, so each value pairs with the id at the same position.
		/// </summary>
		public class category {
			/// <summary>
			/// Item ids, which are positions in enum i and slots in itemdatabase.items; e.g. 41 is
			/// i.car01lmirror.
			/// </summary>
			public int[] items;
			/// <summary>
			/// Indices of other entries in the categories array, i.e. (int)k values; e.g. 12 is
			/// k.lmirror.
			/// </summary>
			public int[] categories;
			/// <summary>
			/// Chance values paired by position with items; null when none were passed.
			/// </summary>
			public int[] itemchances;
			/// <summary>
			/// Chance values paired by position with categories; null when none were passed.
			/// </summary>
			public int[] categorychances;

			/// <summary>
			/// Only the constructor taking a third bool sets this; CategoryInit sets it true for
			/// vehicle-specific groups such as kaszni, engine, coolant and the kmh node.
			/// </summary>
			public bool dependOnCar;

			/// <summary>
			/// Puts pi and cchance on the same side, chosen by kategoria. True makes pi the child
			/// categories and cchance their chances; false makes them items and item chances.
			/// Example: hoodtrunk passes true, {9, 10, 42, 57} and {100, 100, 50, 50}, so
			/// categorychances[2] = 50 belongs to child 42, bushoodtrunk.
			/// </summary>
			public category(int[] pi, bool kategoria, int[] cchance) {
				if (kategoria) {
					items = null;
					categories = pi;
				}
				else {
					items = pi;
					categories = null;
				}
				// The ternaries follow the same condition as the if above, so the chance list
				// lands next to the list it describes and the other chance field stays null.
				itemchances = kategoria ? null : cchance;
				categorychances = kategoria ? cchance : null;
				dependOnCar = false;
			}

			/// <summary>
			/// Same split as above, with both chance arrays null; mirror, for instance, gets
			/// children {12, 13, 14} this way.
			/// </summary>
			public category(int[] pi, bool kategoria) {
				if (kategoria) {
					items = null;
					categories = pi;
				}
				else {
					items = pi;
					categories = null;
				}
				itemchances = null;
				categorychances = null;
				dependOnCar = false;
			}

			/// <summary>
			/// Same split again without chances, plus the dependOnCar flag. C# picks this overload
			/// over the int[] one whenever the third argument is a bool, as in new category(ids,
			/// false, true).
			/// </summary>
			public category(int[] pi, bool kategoria, bool pDependOnCar) {
				if (kategoria) {
					items = null;
					categories = pi;
				}
				else {
					items = pi;
					categories = null;
				}
				itemchances = null;
				categorychances = null;
				dependOnCar = pDependOnCar;
			}

			/// <summary>
			/// Node holding direct items and child categories together, with no chances; each
			/// argument is stored as given, null included.
			/// </summary>
			public category(int[] pi, int[] pk) {
				items = pi;
				categories = pk;
				itemchances = null;
				categorychances = null;
				dependOnCar = false;
			}

			/// <summary>
			/// Fullest form: both lists and both chance arrays are stored as given. Lengths are not
			/// compared here, so the pairing by position depends on the caller passing matching
			/// arrays.
			/// </summary>
			public category(int[] pi, int[] pk, int[] ichance, int[] cchance) {
				items = pi;
				categories = pk;
				itemchances = ichance;
				categorychances = cchance;
				dependOnCar = false;
			}
		}

		/// <summary>
		/// Vehicle kinds. (int)value indexes carTypeToCarID, which CarTypeInit fills with the item
		/// id of each kind's body prefab.
		/// </summary>
		public enum CarType {
			random,
			car01,
			car02,
			car02k,
			car03,
			car03k,
			bus01,
			car04,
			bike01,
			car05,
			bus02,
			bus03,
			car06,
			car06p,
			car07,
			car08,
			car08c,
			bike03,
			car10,
			car10k,
			car09,
			car09P,
			car09T,
			car11,
			/// <summary>
			/// Gets no entry in CarTypeInit, so carTypeToCarID keeps its default 0, the id of
			/// i.error.
			/// </summary>
			none
		}

		/// <summary>
		/// Item ids: a member's numeric value is its slot in items and the number written in
		/// CategoryInit and CarTypeInit. Those methods use the numbers directly. Inserting or
		/// reordering a member therefore shifts every later id and turns their lists into
		/// references to other items, while a member appended after car11Coolant leaves all
		/// existing ids unchanged.
		/// </summary>
		public enum i {
			/// <summary>
			/// Id 0. Its slot holds gerror, and 0 is also the value carTypeToCarID keeps for any
			/// type that CarTypeInit leaves out.
			/// </summary>
			error, //0
			/// <summary>
			/// Id 1, the body id that both CarType.random and CarType.car01 map to.
			/// </summary>
			car01,
			car01full,
			car01fldoor,
			car01frdoor,
			car01rldoor,
			car01rrdoor,
			car01fbumper,
			car01rbumper,
			car01hood,
			car01trunk,
			car01engine,
			car01coolant,
			car01kmh,
			car01kesztyutarto,
			car02,
			car02full,
			car02fldoor,
			car02frdoor,
			car02rldoor,
			car02rrdoor,
			car02fbumper,
			car02rbumper,
			car02hood,
			car02trunk,
			car02engine,
			car02coolant,
			car02kmh,
			car02kesztyutarto,
			car03,
			car03full,
			car03fldoor,
			car03frdoor,
			car03fbumper,
			car03rbumper,
			car03hood,
			car03trunk,
			car03engine,
			car03kmh,
			radio01,
			car01fmirror,
			car01lmirror,
			car01rmirror,
			mediumwheel01felni, //43
			mediumwheel01tire,
			mediumwheel01hubcap,
			mediumwheel01full,
			mediumwheel01felnigumi,
			mediumroundheadlight,
			napellenzo01l,
			napellenzo01r,
			towinghook,
			utanfuto,
			utanfutofull,
			attachable01,
			attachable02,
			attachable03,
			attachable04,
			attachable05,
			attachable06,
			oilcan,
			leszivocso,
			box01,
			katana,
			magnum,
			sulyzo01,
			lamp01,
			beergib01,
			beergib02,
			cactigib01,
			barrel,
			beer,
			gascan,
			gep01,
			cigi,
			gold,
			bbgunammo,
			legycsapo,
			bbgun,
			magazin01,
			gazpalack,
			raklap,
			rubberwoman,
			szifon,
			turd,
			binoculars,
			bucket,
			deszka01,
			deszka02,
			bed01,
			kezdolevel,
			trophy01,
			pumpkin,
			attachable07,
			car03k, //94
			car03kfull,
			car03ktrunk,
			car03krearseat,
			car02k,
			car02kfull,
			car02ktrunk,
			car02krearseat,
			attachable08, //102
			nyul,
			busheadlight,
			bus01,
			bus01full,
			bus01trapdoor,
			bus01wheelfelni,
			bus01wheeltire,
			bus01coolant,
			bus01engine,
			bus01wheelfull,
			bus01kmhspeed,
			bus01kmhrpm,
			bus01kmhstuff,
			ww2compass,
			spraypaint01,
			drotkefe01,
			sponge01,
			portorlo,
			jizzonit,
			car04,
			car04full,
			car04fldoor,
			car04frdoor,
			car04rldoor,
			car04rrdoor,
			car04fbumper,
			car04rbumper,
			car04hood,
			car04trunk,
			car04engine,
			car04coolant,
			car04kmh,
			car04kesztyutarto,
			car04frame,
			car04headlight,
			car04kmhbal,
			car04kmhjobb,
			bike01,
			bike01full,
			bike01rim,
			bike01tire,
			bike01wheel,
			bike01lmirror,
			bike01rmirror,
			bike01headlight,
			bike01kosar,
			bike01engine,
			broom01,
			bike01kmh,
			teve01,
			car05,
			car05full,
			car05engine,
			car05coolant,
			car05rrdoor,
			car05frdoor,
			car05rldoor,
			car05fldoor,
			car05fbumper,
			car05rbumper,
			car05hood,
			car05trunk,
			car05headlightl,
			car05headlightr,
			car05kesztyutarto,
			car05kmh,
			car05indicators, //169
			hand01,
			szelveny,
			musicbox,
			bus02,
			bus02full,
			bus02engine,
			bus02coolant,
			plate, //177
			bus03, //178
			bus03full,
			elephant,
			bus02FLDoor,
			bus02FRDoor,
			bus02Hood,
			bus02InnerHood,
			bus02kesztyutarto,
			bus02LMirror,
			bus02RMirror,
			bus02FBumper,
			bus02SKukafedel,
			bus02SRearDoor,
			bus02SRoofFedel,
			bus02SFedel,
			bus02Utanfuto,
			bus02UtanfutoFull,
			bus02PlatoAjto,
			bus02Kmh,
			bus02Temp,
			bus02Tank,
			bus02Rpm,
			clock01,
			barszek,
			wc,
			wcgib01,
			wcgib02,
			wcgib03,
			wcgib04,
			wcgib05,
			wcgib06,
			wcgib07,
			wcgib08,
			ginlamp,
			crowbar, //212
			revolverammo,
			geppityu,
			geppityuammo,
			shovel,
			sunglasses,
			hat,
			leg,
			railAnvil,
			buntetosapka,
			car06,
			car06full,
			szalonna,
			zsemle,
			kifli,
			kolbasz,
			linzer,
			csoki,
			szalcigi,
			fridge,
			car06fldoor,
			car06frdoor,
			car06hood,
			car06trunk,
			car06frontbumper,
			car06rearbumper,
			car06kesztyutarto,
			car06frontframe,
			car06enginebenzin,
			car06enginediesel,
			car06coolant,
			car06p,
			car06pfull,
			bolya,
			car06prearbumper,
			car06pfldoor,
			car06pfrdoor,
			car06ptrunk,
			car06kmh,
			car06rpm,
			car06sunroof,
			car06headlight,
			szanko,
			car07engine,
			car07coolant,
			car07,
			car07FLDoor,
			car07FRDoor,
			car07Hood,
			car07Trunk,
			car07frontBumper,
			car07rearBumper,
			car07kesztyutarto,
			car07leftMirror,
			car07rightMirror,
			radio02,
			car07tire,
			car07hubcap,
			car07kmh,
			soccerball,
			car07full,
			car07tirefull,
			car07tirefelnigumi,
			car08, //275
			car08full,
			radiator,
			shotgun1,
			shotgunammo,
			crated01,
			crated02,
			crated03,
			crated04,
			crated05,
			crated06,
			crated07,
			crated08,
			crated09,
			crated10,
			crated11,
			crated12,
			shotgun2,
			shotgun3,
			ragdoll,
			car08Engine,
			car08FLDoor,
			car08FRDoor,
			car08FrontBumper,
			car08RearBumper,
			car08Glovebox,
			car08Hood,
			car08Trunk,
			car08LMirror,
			car08RMirror,
			car08RadioPlate,
			car08Simli,
			car08kmh,
			car08mph,
			car08c,
			car08cFLDoor,
			car08cFRDoor,
			thumbleweed,
			car08cTrunk,
			car08cfull,
			pohar01,
			csonti,
			munkas01,
			randomBatFlyer,
			woodenChair,
			oldflashlight,
			kocsog,
			kocsogGib00,
			kocsogGib01,
			kocsogGib02,
			kocsogGib03,
			kocsogGib04,
			kocsogGib05,
			kocsogGib06,
			kocsogGib07,
			kocsogGib08,
			kocsogGib09,
			kocsogGib10,
			book,
			fedlap,
			bike03,
			bike03full,
			car10,
			car10full,
			car10FLDoor,
			car10FRDoor,
			car10RRDoor,
			car10RLDoor,
			car10Trunk,
			car10Hood,
			car10Engine,
			car10Coolant,
			car10Frame,
			car10Lamp,
			car10Kmh,
			car10indicator,
			car10FrontBumper,
			car10RearBumper,
			jimmy,
			metalDetector,
			car10Kmh2,
			car10k,
			car10kfull,
			car10kRRDoor,
			car10kRLDoor,
			car10ktrunk,
			car10kseat,
			bike03tank1,
			bike03tank2,
			bike03kmh,
			bike03engine,
			bike03rim,
			bike03wheel,
			bike03full2,
			biketaska,
			car03tank,
			car09,
			car09full,
			car09RearSeat,
			car03Fez,
			car09SlideDoor,
			car09SideDoor,
			car09RearDoor,
			car09FrontBumper,
			car09RearBumper,
			car09InnerHood,
			car09Separator,
			car09Gril,
			coffin,
			car09FRDoor,
			car09FLDoor,
			car09RMirror,
			car09LMirror,
			car09fullS,
			car03wheel,
			car09P,
			car09Pfull,
			car09Ptank,
			car09Ptrunk,
			car09PtrunkL,
			car09PtrunkR,
			car09T,
			car09Tfull,
			car09tacho,
			bus02fueltank,
			trophy02_stark,
			waterlevel,
			car11,
			car11full,
			/// <summary>
			/// Id 404. ItemInit stores gerror in this slot directly, so Item(404) and
			/// Item(i.notfound) give the error prefab even when every field is wired.
			/// </summary>
			notfound,
			izzokorte,
			neonkorte,
			bigmirror,
			car11rimF,
			car11tireF,
			car11rimR,
			car11tireR,
			car11headlight, //412
			car11FLDoor,
			car11FRDoor,
			car11Engine,
			car11Coolant
		}
		/// <summary>
		/// Category indices: (int)k is the slot in categories and the number used for child links
		/// inside CategoryInit. The array is sized to the member count of this enum, 90.
		/// </summary>
		public enum k {
			/// <summary>
			/// Node only, with children kaszni (1) and carfull (2) and no chances.
			/// </summary>
			car,
			/// <summary>
			/// Item list of 16 vehicle body ids with dependOnCar set. Each id also appears as a
			/// carTypeToCarID value. The bus ids, bike01's 140 and car11's 402 are the mapped
			/// values that do not appear in this list.
			/// </summary>
			kaszni,
			/// <summary>
			/// Lists 17 ids: one per kaszni vehicle, plus 388 (car09fullS) beside 372 (car09full).
			/// </summary>
			carfull,
			ldoor,
			rdoor,
			/// <summary>
			/// Node whose children are ldoor, rdoor, ldoorr and rdoorr (3, 4, 53, 54).
			/// </summary>
			door,
			fbumper,
			rbumper,
			/// <summary>
			/// Node whose children are fbumper, rbumper and frontframes (6, 7, 55).
			/// </summary>
			bumper,
			hood,
			trunk,
			/// <summary>
			/// Node whose children are hood, trunk, bushoodtrunk and biketrunk (9, 10, 42, 57),
			/// with chances 100, 100, 50, 50.
			/// </summary>
			hoodtrunk,
			lmirror,
			rmirror,
			fmirror,
			/// <summary>
			/// Node whose children are lmirror, rmirror and fmirror (12, 13, 14), without chances.
			/// </summary>
			mirror,
			lnapellenzo,
			rnapellenzo,
			/// <summary>
			/// Node whose children are lnapellenzo and rnapellenzo (16, 17).
			/// </summary>
			napellenzo,
			rim,
			tire,
			hubcap,
			rimtire,
			/// <summary>
			/// Six wheel item ids with chances; 46 and 389 both carry the largest value, 52.
			/// </summary>
			wheel,
			/// <summary>
			/// Node whose children are wheel, rimtire, tire and rim (23, 22, 20, 19).
			/// </summary>
			wheelstuff,
			attachable,
			coolant,
			magazin,
			kesztyutarto,
			radio,
			headlight,
			/// <summary>
			/// The one node built with the three-argument bool constructor and kategoria true. Its
			/// children are carkmh, buskmh, bikekmh and bus02kmh (44, 43, 56, 64), and dependOnCar
			/// is true.
			/// </summary>
			kmh,
			/// <summary>
			/// Item list with chances. 217, i.sunglasses, has the largest value at 70; 74, 220,
			/// 245, 305 and 306 carry 10 each.
			/// </summary>
			misc1,
			/// <summary>
			/// Node whose children are mirror, napellenzo, headlight and kmh (15, 18, 30, 31).
			/// </summary>
			misc2,
			/// <summary>
			/// Node whose children are kesztyutarto, magazin, radio, plates, toys, balls and books
			/// (28, 27, 29, 61, 66, 71, 79), without chances.
			/// </summary>
			misc3,
			/// <summary>
			/// Node with 11 children and chances: misc1, misc2, misc3, instruments, paints,
			/// washtools, bikemisc, ammo, food, flashlights and trophies. Their chances are 20, 20,
			/// 20, 5, 35, 25, 30, 15, 50, 20 and 3, so food (70) has the largest value and trophies
			/// (89) the smallest.
			/// </summary>
			misc4,
			turd,
			engine,
			utanfuto,
			/// <summary>
			/// Lists the bare and full ids of bus01, bus02, bus03, bus02Utanfuto and car09T,
			/// 105/106 through 396/397, each with its own chance value.
			/// </summary>
			bus,
			busengine,
			buscoolant,
			bushoodtrunk,
			buskmh,
			carkmh,
			krearseat,
			bed,
			/// <summary>
			/// Node whose children are bed and krearseat (46, 45), with chances 75 and 25.
			/// </summary>
			beds,
			compasses, //48
			/// <summary>
			/// Node whose children are compasses and clocks (48, 65).
			/// </summary>
			instruments,
			paints,
			washtools,
			miscwashtools,
			ldoorr,
			rdoorr,
			frontframes,
			bikekmh,
			biketrunk,
			bikemisc,
			/// <summary>
			/// Node whose children are bike01 and bike03 (60, 87).
			/// </summary>
			bike,
			bike01,
			plates,
			smalldoors,
			bigdoors,
			bus02kmh,
			clocks,
			toys,
			melee,
			ammo,
			bodypart,
			food,
			balls,
			shotgun,
			/// <summary>
			/// Node whose children are shotgun and machineguns (72, 74), both with chance 100.
			/// </summary>
			bigfirearm,
			machineguns,
			smallfirearms,
			/// <summary>
			/// Node whose children are bigfirearm, machineguns and smallfirearms (73, 74, 75). Item
			/// 214 is therefore reachable here directly and again through bigfirearm.
			/// </summary>
			firearms,
			humanmonster,
			flashlights,
			books,
			/// <summary>
			/// Node whose children are firearms and melee (76, 67), both with chance 100.
			/// </summary>
			weapon,
			biginstruments,
			/// <summary>
			/// Node whose children are weapon and biginstruments (80, 81), with chances 100 and 33.
			/// </summary>
			lengthy,
			cans,
			wearables,
			inbox,
			bikeTanks,
			bike03,
			rodthings,
			trophies
		}

		/// <summary>
		/// Selects an entry in repairProperties. The eight members line up in order with the eight
		/// repair entries, so (int)repairProperty.metal, which is 4, picks the fifth one.
		/// </summary>
		public enum repairProperty {
			nothing,
			paintOnly,
			femkaszni,
			car03kaszni,
			metal,
			leather,
			darkmetal,
			gumi
		}

		/// <summary>
		/// One repair grid per repairProperty, each with five rows of seven flags; new bool[7] is a
		/// row of all false. Lookup is repairProperties[(int)p].b[row][column]. Worked example: for
		/// metal, b[0] is all false while b[1][2] and b[1][5] are true. For paintOnly, only column
		/// 0 is true, in every row.
		/// </summary>
		public repair[] repairProperties = new repair[]{
			new repair(new bool[][]{
				new bool[7], //nothing
				new bool[7], 
				new bool[7],
				new bool[7],
				new bool[7]
			}), //nothing
			new repair(new bool[][]{
				new bool[]{true,false,false,false,false,false,false},
				new bool[]{true,false,false,false,false,false,false},
				new bool[]{true,false,false,false,false,false,false},
				new bool[]{true,false,false,false,false,false,false},
				new bool[]{true,false,false,false,false,false,false}
			}), //paintOnly
			new repair(new bool[][]{
				new bool[]{true,false,false,false,false,false,false},
				new bool[]{true,false,true,false,false,true,false},
				new bool[]{true,false,true,false,false,true,false},
				new bool[]{false,true,false,false,false,true,false},
				new bool[]{false,true,false,false,false,false,false}
			}), //femkaszni
			new repair(new bool[][]{
				new bool[]{true,false,false,true,false,false,false},
				new bool[]{true,false,true,true,false,true,false},
				new bool[]{true,false,true,true,false,true,false},
				new bool[]{true,false,true,true,false,true,false},
				new bool[]{true,false,true,false,false,true,false}
			}), //car03kaszni
			new repair(new bool[][]{
				new bool[7],
				new bool[]{false,false,true,false,false,true,false},
				new bool[]{false,true,false,false,false,true,false},
				new bool[]{false,true,false,false,false,false,false},
				new bool[]{false,true,false,false,false,false,false}
			}), //metal
			new repair(new bool[][]{
				new bool[]{false,false,false,true,false,false,false},
				new bool[]{false,false,true,true,false,true,false},
				new bool[]{false,false,true,true,false,true,false},
				new bool[]{false,false,true,true,false,true,false},
				new bool[]{false,false,true,false,false,true,false}
			}), //leather
			new repair(new bool[][]{
				new bool[7],
				new bool[]{false,true,true,false,false,true,false},
				new bool[]{false,true,true,false,false,true,false},
				new bool[]{false,true,true,false,false,true,false},
				new bool[]{false,true,true,false,false,true,false}
			}), //darkmetal
			new repair(new bool[][]{
				new bool[]{false,false,false,true,false,false,false},
				new bool[]{false,false,false,true,false,true,false},
				new bool[]{false,false,false,true,false,true,false},
				new bool[]{false,false,false,true,false,true,false},
				new bool[]{false,false,false,false,false,true,false}
			}) //gumi
		};

		/// <summary>
		/// Wrapper around a jagged bool grid; it keeps the reference it is given.
		/// </summary>
		public class repair {
			/// <summary>
			/// Rows first, then columns; every grid in repairProperties has 5 rows of 7.
			/// </summary>
			public bool[][] b;

			public repair(bool[][] _b) {
				b = _b;
			}
		}

		/// <summary>
		/// One row of seven flags per cleanProperty, in enum order.
		/// cleanProperties[(int)cleanProperty.dust] has columns 2, 4, 5 and 6 true, and the rub row
		/// has only column 6 true. The rows are as wide as those of the repair grids.
		/// </summary>
		public bool[][] cleanProperties = new bool[][]{
			new bool[7], //nothing
			new bool[]{ false,false,true,false,false,true,false }, //blood
			new bool[]{ false,false,true,false,true,true,true }, //dust
			new bool[]{ false,false,false,false,false,false,true }, //rub
		};

		/// <summary>
		/// Row index into cleanProperties; the member order has to match that array's row order.
		/// </summary>
		public enum cleanProperty {
			nothing,
			blood,
			dust,
			rub
		}

		/// <summary>
		/// Road kinds; the value is the slot in roads and what RoadID returns.
		/// </summary>
		public enum r {
			error,
			desert,
			desertSnow,
			grass,
			grassSnow
		}

		/// <summary>
		/// Building kinds; the value is the slot in pois.
		/// </summary>
		public enum b {
			error,
			kezdohaz,
			kut,
			budi,
			benzinkut01,
			buszmegallo,
			legjobbbenzinkut,
			muhely,
			nagybenzinkut,
			oldhouse,
			oldpetrolstation,
			turrethaz,
			vizmu,
			telefonfulke,
			post,
			cabin,
			yellowfoodkut,
			/// <summary>
			/// Slot 17, which BuildingInit fills from the bcastle field.
			/// </summary>
			mansion
		}

		/// <summary>
		/// Biome numbers as passed to RoadID. snow has no case there, so it yields r.error whatever
		/// the snow flag.
		/// </summary>
		public enum biome {
			desert,
			snow,
			grass
		}

		/// <summary>
		/// Indexed by (int)CarType and holding the item id of that type's body prefab, e.g. car05
		/// maps to 153. Entries left unset are 0.
		/// </summary>
		public int[] carTypeToCarID;

		/// <summary>
		/// Unity calls this once when the component loads: s is published first, then the lookup
		/// tables are built. No init method reads another's result, but every lookup here needs
		/// this to have run. Unity does not order Awake calls across objects, so other scripts
		/// reading s in their own Awake may run before it.
		/// </summary>
		void Awake () {
        	s = this;
        	ItemInit ();
        	CategoryInit ();
        	BuildingInit ();
        	RoadInit ();
        	CarTypeInit ();
    	}

		/// <summary>
		/// Builds items so that items[(int)x] is the prefab field for item x. Each assignment below
		/// must follow the order of enum i exactly; a field placed on the wrong line quietly takes
		/// another item's id.
		/// </summary>
		public void ItemInit () {
			// 417 with the enum as written, so valid ids are 0 to 416.
			int count = System.Enum.GetNames (typeof(i)).Length;
			items = new GameObject[count];
			// Pre-fill: any slot that the assignments below do not reach holds gerror rather than
			// null.
			for (int a = 0; a < count; a ++) {
				items [a] = gerror;
			}
			items[0] = gerror;
			items[1] = gcar01;
			items[2] = gcar01full;
			items[3] = gcar01fldoor;
			items[4] = gcar01frdoor;
			items[5] = gcar01rldoor;
			items[6] = gcar01rrdoor;
			items[7] = gcar01frontbumper;
			items[8] = gcar01rearbumper;
			items[9] = gcar01hood;
			items[10] = gcar01trunk;
			items[11] = gcar01engine;
			items[12] = gcar01coolant;
			items[13] = gcar01kmh;
			items[14] = gcar01kesztyutarto;
			items[15] = gcar02;
			items[16] = gcar02full;
			items[17] = gcar02fldoor;
			items[18] = gcar02frdoor;
			items[19] = gcar02rldoor;
			items[20] = gcar02rrdoor;
			items[21] = gcar02frontbumper;
			items[22] = gcar02rearbumper;
			items[23] = gcar02hood;
			items[24] = gcar02trunk;
			items[25] = gcar02engine;
			items[26] = gcar02coolant;
			items[27] = gcar02kmh;
			items[28] = gcar02kesztyutarto;
			items[29] = gcar03;
			items[30] = gcar03full;
			items[31] = gcar03fldoor;
			items[32] = gcar03frdoor;
			items[33] = gcar03frontbumper;
			items[34] = gcar03rearbumper;
			items[35] = gcar03hood;
			items[36] = gcar03trunk;
			items[37] = gcar03engine;
			items[38] = gcar03kmh;
			items[39] = gradio01;
			items[40] = gcar01frontmirror;
			items[41] = gcar01leftmirror;
			items[42] = gcar01rightmirror;
			items[43] = gmediumwheel01felni;
			items[44] = gmediumwheel01tire;
			items[45] = gmediumwheel01hubcap;
			items[46] = gmediumwheel01full;
			items[47] = gmediumwheel01felnigumi;
			items[48] = gmediumroundheadlight;
			items[49] = gnapellenzo01left;
			items[50] = gnapellenzo01right;
			items[51] = gtowinghook;
			items[52] = gutanfuto;
			items[53] = gutanfutofull;
			items[54] = gattachable01;
			items[55] = gattachable02;
			items[56] = gattachable03;
			items[57] = gattachable04;
			items[58] = gattachable05;
			items[59] = gattachable06;
			items[60] = goilcan;
			items[61] = gleszivocso;
			items[62] = gbox01;
			items[63] = gkatana;
			items[64] = gmagnum;
			items[65] = gsulyzo01;
			items[66] = glamp01;
			items[67] = gbeergib01;
			items[68] = gbeergib02;
			items[69] = gcactigib01;
			items[70] = gbarrel;
			items[71] = gbeer;
			items[72] = ggascan;
			items[73] = ggep01;
			items[74] = gcigi;
			items[75] = ggold;
			items[76] = gbbgunammo;
			items[77] = glegycsapo;
			items[78] = gbbgun;
			items[79] = gmagazin01;
			items[80] = ggazpalack;
			items[81] = graklap;
			items[82] = grubberwoman;
			items[83] = gszifon;
			items[84] = gturd;
			items[85] = gbinoculars;
			items[86] = gbucket;
			items[87] = gdeszka01;
			items[88] = gdeszka02;
			items[89] = gbed01;
			items[90] = gkezdolevel;
			items[91] = gtrophy01;
			items[92] = gpumpkin;
			items[93] = gAttachable07;
			items[94] = gcar03k;
			items[95] = gcar03kfull;
			items[96] = gcar03ktrunk;
			items[97] = gcar03krearseat;
			items[98] = gcar02k;
			items[99] = gcar02kfull;
			items[100] = gcar02ktrunk;
			items[101] = gcar02krearseat;
			items[102] = gattachable08;
			items[103] = cnyul;
			items[104] = gbusheadlight;
			items[105] = gbus01;
			items[106] = gbus01full;
			items[107] = gbus01trapdoor;
			items[108] = gbus01wheelfelni;
			items[109] = gbus01wheeltire;
			items[110] = gbus01coolant;
			items[111] = gbus01engine;
			items[112] = gbus01wheelfull;
			items[113] = gbus01kmhspeed;
			items[114] = gbus01kmhrpm;
			items[115] = gbus01kmhstuff;
			items[116] = gww2compass;
			items[117] = gspraypaint01;
			items[118] = gdrotkefe01;
			items[119] = gsponge01;
			items[120] = gportorlo;
			items[121] = gjizzonit;
			items[122] = gcar04;
			items[123] = gcar04full;
			items[124] = gcar04fldoor;
			items[125] = gcar04frdoor;
			items[126] = gcar04rldoor;
			items[127] = gcar04rrdoor;
			items[128] = gcar04frontbumper;
			items[129] = gcar04rearbumper;
			items[130] = gcar04hood;
			items[131] = gcar04trunk;
			items[132] = gcar04engine;
			items[133] = gcar04coolant;
			items[134] = gcar04kmh;
			items[135] = gcar04kesztyutarto;
			items[136] = gcar04frame;
			items[137] = gcar04headlight;
			items[138] = gcar04kmhbal;
			items[139] = gcar04kmhjobb;
			items[140] = gbike01;
			items[141] = gbike01full;
			items[142] = gbike01rim;
			items[143] = gbike01tire;
			items[144] = gbike01wheel;
			items[145] = gbike01lmirror;
			items[146] = gbike01rmirror;
			items[147] = gbike01headlight;
			items[148] = gbike01kosar;
			items[149] = gbike01engine;
			items[150] = gbroom01;
			items[151] = gbike01kmh;
			items[152] = gteve01;
			items[153] = gcar05;
			items[154] = gcar05full;
			items[155] = gcar05engine;
			items[156] = gcar05coolant;
			items[157] = gcar05rrdoor;
			items[158] = gcar05frdoor;
			items[159] = gcar05rldoor;
			items[160] = gcar05fldoor;
			items[161] = gcar05frontbumper;
			items[162] = gcar05rearbumper;
			items[163] = gcar05hood;
			items[164] = gcar05trunk;
			items[165] = gcar05headlightl;
			items[166] = gcar05headlightr;
			items[167] = gcar05kesztyutarto;
			items[168] = gcar05kmh;
			items[169] = gcar05indicators;
			items[170] = ghand01;
			items[171] = gszelveny;
			items[172] = gmusicbox;
			items[173] = gbus02;
			items[174] = gbus02full;
			items[175] = gbus02engine;
			items[176] = gbus02coolant;
			items[177] = gplate;
			items[178] = gbus03;
			items[179] = gbus03full;
			items[180] = gelephant;
			items[181] = gbus02FLDoor;
			items[182] = gbus02FRDoor;
			items[183] = gbus02Hood;
			items[184] = gbus02InnerHood;
			items[185] = gbus02kesztyutarto;
			items[186] = gbus02LMirror;
			items[187] = gbus02RMirror;
			items[188] = gbus02FBumper;
			items[189] = gbus02SKukafedel;
			items[190] = gbus02SRearDoor;
			items[191] = gbus02SRoofFedel;
			items[192] = gbus02SFedel;
			items[193] = gbus02Utanfuto;
			items[194] = gbus02UtanfutoFull;
			items[195] = gbus02PlatoAjto;
			items[196] = gbus02Kmh;
			items[197] = gbus02Temp;
			items[198] = gbus02Tank;
			items[199] = gbus02Rpm;
			items[200] = gclock01;
			items[201] = gbarszek;
			items[202] = gwc;
			items[203] = gwc01;
			items[204] = gwc02;
			items[205] = gwc03;
			items[206] = gwc04;
			items[207] = gwc05;
			items[208] = gwc06;
			items[209] = gwc07;
			items[210] = gwc08;
			items[211] = gginlamp;
			items[212] = gcrowbar;
			items[213] = grevolverammo;
			items[214] = ggeppityu;
			items[215] = ggeppityuammo;
			items[216] = gshovel;
			items[217] = gsunglasses;
			items[218] = ghat;
			items[219] = gleg;
			items[220] = grailAnvil;
			items[221] = gbuntetoSapka;
			items[222] = gcar06;
			items[223] = gcar06full;
			items[224] = gszalonna;
			items[225] = gzsemle;
			items[226] = gkifli;
			items[227] = gkolbasz;
			items[228] = glinzer;
			items[229] = gcsoki;
			items[230] = gszalcigi;
			items[231] = gfridge;
			items[232] = gcar06fldoor;
			items[233] = gcar06frdoor;
			items[234] = gcar06hood;
			items[235] = gcar06trunk;
			items[236] = gcar06frontbumper;
			items[237] = gcar06rearbumper;
			items[238] = gcar06kesztyutarto;
			items[239] = gcar06frontframe;
			items[240] = gcar06enginebenzin;
			items[241] = gcar06enginediesel;
			items[242] = gcar06coolant;
			items[243] = gcar06p;
			items[244] = gcar06pfull;
			items[245] = gbolya;
			items[246] = gcar06prearbumper;
			items[247] = gcar06pfldoor;
			items[248] = gcar06pfrdoor;
			items[249] = gcar06ptrunk;
			items[250] = gcar06kmh;
			items[251] = gcar06rpm;
			items[252] = gcar06sunroof;
			items[253] = gcar06headlight;
			items[254] = gszanko;
			items[255] = gcar07engine;
			items[256] = gcar07coolant;
			items[257] = gcar07;
			items[258] = gcar07FLDoor;
			items[259] = gcar07FRDoor;
			items[260] = gcar07Hood;
			items[261] = gcar07Trunk;
			items[262] = gcar07frontBumper;
			items[263] = gcar07rearBumper;
			items[264] = gcar07kesztyutarto;
			items[265] = gcar07leftMirror;
			items[266] = gcar07rightMirror;
			items[267] = gradio02;
			items[268] = gcar07tire;
			items[269] = gcar07hubcap;
			items[270] = gcar07kmh;
			items[271] = gsoccerball;
			items[272] = gcar07full;
			items[273] = gcar07tirefull;
			items[274] = gcar07tirefelnigumi;
			items[275] = gCar08;
			items[276] = gCar08full;
			items[277] = gradiator;
			items[278] = gshotgun1;
			items[279] = gshotgunammo;
			items[280] = gcrated01;
			items[281] = gcrated02;
			items[282] = gcrated03;
			items[283] = gcrated04;
			items[284] = gcrated05;
			items[285] = gcrated06;
			items[286] = gcrated07;
			items[287] = gcrated08;
			items[288] = gcrated09;
			items[289] = gcrated10;
			items[290] = gcrated11;
			items[291] = gcrated12;
			items[292] = gshotgun2;
			items[293] = gshotgun3;
			items[294] = gragdoll;
			items[295] = gcar08Engine;
			items[296] = gcar08FLDoor;
			items[297] = gcar08FRDoor;
			items[298] = gcar08FrontBumper;
			items[299] = gcar08RearBumper;
			items[300] = gcar08Glovebox;
			items[301] = gcar08Hood;
			items[302] = gcar08Trunk;
			items[303] = gcar08LMirror;
			items[304] = gcar08RMirror;
			items[305] = gcar08RadioPlate;
			items[306] = gcar08Simli;
			items[307] = gcar08kmh;
			items[308] = gcar08mph;
			items[309] = gcar08c;
			items[310] = gcar08cFLDoor;
			items[311] = gcar08cFRDoor;
			items[312] = gthumbleweed;
			items[313] = gcar08cTrunk;
			items[314] = gcar08cfull;
			items[315] = gpohar01;
			items[316] = gcsonti;
			items[317] = gmunkas01;
			items[318] = grandomBatFlyer;
			items[319] = gwoodenChair;
			items[320] = goldflashlight;
			items[321] = gkocsog;
			items[322] = gkocsogGib00;
			items[323] = gkocsogGib01;
			items[324] = gkocsogGib02;
			items[325] = gkocsogGib03;
			items[326] = gkocsogGib04;
			items[327] = gkocsogGib05;
			items[328] = gkocsogGib06;
			items[329] = gkocsogGib07;
			items[330] = gkocsogGib08;
			items[331] = gkocsogGib09;
			items[332] = gkocsogGib10;
			items[333] = gbook;
			items[334] = gfedlap;
			items[335] = gbike03;
			items[336] = gbike03full;
			items[337] = gcar10;
			items[338] = gcar10full;
			items[339] = gcar10FLDoor;
			items[340] = gcar10FRDoor;
			items[341] = gcar10RRDoor;
			items[342] = gcar10RLDoor;
			items[343] = gcar10Trunk;
			items[344] = gcar10Hood;
			items[345] = gcar10Engine;
			items[346] = gcar10Coolant;
			items[347] = gcar10Frame;
			items[348] = gcar10Lamp;
			items[349] = gcar10Kmh;
			items[350] = gcar10indicator;
			items[351] = gcar10FrontBumper;
			items[352] = gcar10RearBumper;
			items[353] = gjimmy;
			items[354] = gmetalDetector;
			items[355] = gcar10Kmh2;
			items[356] = gcar10k;
			items[357] = gcar10kfull;
			items[358] = gcar10kRRDoor;
			items[359] = gcar10kRLDoor;
			items[360] = gcar10ktrunk;
			items[361] = gcar10kseat;
			items[362] = gbike03tank1;
			items[363] = gbike03tank2;
			items[364] = gbike03kmh;
			items[365] = gbike03engine;
			items[366] = gbike03rim;
			items[367] = gbike03wheel;
			items[368] = gbike03full2;
			items[369] = gbiketaska;
			items[370] = gcar03tank;
			items[371] = gcar09;
			items[372] = gcar09full;
			items[373] = gcar09RearSeat;
			items[374] = gcar03Fez;
			items[375] = gcar09SlideDoor;
			items[376] = gcar09SideDoor;
			items[377] = gcar09RearDoor;
			items[378] = gcar09FrontBumper;
			items[379] = gcar09RearBumper;
			items[380] = gcar09InnerHood;
			items[381] = gcar09Separator;
			items[382] = gcar09Gril;
			items[383] = gcoffin;
			items[384] = gcar09FRDoor;
			items[385] = gcar09FLDoor;
			items[386] = gcar09RMirror;
			items[387] = gcar09LMirror;
			items[388] = gcar09fullS;
			items[389] = gcar03wheel;
			items[390] = gcar09P;
			items[391] = gcar09Pfull;
			items[392] = gcar09Ptank;
			items[393] = gcar09Ptrunk;
			items[394] = gcar09PtrunkL;
			items[395] = gcar09PtrunkR;
			items[396] = gcar09T;
			items[397] = gcar09Tfull;
			items[398] = gcar09tacho;
			items[399] = gbus02fueltank;
			items[400] = gtrophy02_stark;
			items[401] = gwaterlevel;
			items[402] = gcar11;
			items[403] = gcar11full;
			// i.notfound has no prefab field of its own, so its slot gets the error prefab.
			items[404] = gerror;
			items[405] = gizzokorte;
			items[406] = gneonkorte;
			items[407] = gbigmirror;
			items[408] = gcar11rimF;
			items[409] = gcar11tireF;
			items[410] = gcar11rimR;
			items[411] = gcar11tireR;
			items[412] = gcar11headlight;
			items[413] = gcar11FLDoor;
			items[414] = gcar11FRDoor;
			items[415] = gcar11Engine;
			items[416] = gcar11Coolant;
			// Catches Inspector fields left empty: such a slot is logged and then holds gerror,
			// e.g. an unwired gcar11Coolant prints "CLOG ItemID: 416 is NULL". Unity's overloaded
			// == also treats destroyed objects as null here. If gerror itself is empty, the slot
			// stays null.
			for (int o = 0; o < items.Length; o ++) {
				if (items[o] == null) {
					Debug.Log ("CLOG ItemID: " + o.ToString () + " is NULL");
					items[o] = gerror;
				}
			}
		}

		/// <summary>
		/// Builds the category tree: each k slot gets a category whose numbers are item ids or
		/// other k slots, depending on the constructor used. Example: lmirror lists item ids 41,
		/// 186, 265, 303 and 387 with chances 100, 50, 50, 50 and 40, so 387, i.car09LMirror, pairs
		/// with 40. Since every number here is written by hand, a change to enum i or k means
		/// revising these lists to match.
		/// </summary>
		public void CategoryInit () {
			// Sized to the 90 members of k; any k slot not assigned below keeps null. A node can
			// be reached along more than one path: weapon leads to firearms, firearms to
			// bigfirearm and machineguns, and bigfirearm to machineguns again.
			categories = new category[System.Enum.GetNames (typeof(k)).Length];
			// 0 - car
			categories [ (int)k.car ] = new category ( 
				new int[] { 1, 2 }, true);
			// 1 - kaszni
			categories [ (int)k.kaszni ] = new category (
				new int[] { 1, 15, 98, 29, 94, 122, 153, 222, 243, 257, 275, 309, 337, 356, 371, 390 }, false, true);
			// 2 - carfull
			categories [ (int)k.carfull ] = new category (
				new int[] { 2, 16, 99, 30, 95, 123, 154, 223, 244, 272, 276, 314, 338, 357, 372, 388, 391 }, false, true);
			// 3 - ldoor
			categories [ (int)k.ldoor ] = new category (
				new int[] { 3, 17, 31, 124, 160, 181, 232, 247, 258, 296, 310, 339, 385 }, false, true);
			// 4 - rdoor
			categories [ (int)k.rdoor ] = new category (
				new int[] { 4, 18, 32, 125, 158, 182, 233, 248, 259, 297, 311, 340, 384 }, false, true);
			// 5 - door
			categories [ (int)k.door ] = new category (
				new int[] { 3, 4, 53, 54 }, true);
			// 6 - fbumper
			categories [ (int)k.fbumper ] = new category (
				new int[] { 7, 21, 33, 128, 161, 188, 236, 262, 298, 351, 378 }, false, true);
			// 7 - rbumper
			categories [ (int)k.rbumper ] = new category (
				new int[] { 8, 22, 34, 129, 162, 237, 246, 263, 299, 352, 379 }, false, true);
			// 8 - bumper
			categories [ (int)k.bumper ] = new category (
				new int[] { 6, 7, 55 }, true);
			// 9 - hood
			categories [ (int)k.hood ] = new category (
				new int[] { 9, 23, 35, 130, 163, 234, 252, 260, 301, 344}, false, true);
			// 10 - trunk
			categories [ (int)k.trunk ] = new category (
				new int[] { 10, 24, 100, 36, 96, 131, 164, 235, 249, 261, 302, 343, 360}, false, true);
			// 11 - hoodtrunk
			categories [ (int)k.hoodtrunk ] = new category (
				new int[] { 9, 10, 42, 57 }, true, new int[] { 100, 100, 50, 50 });
			// 12 - lmirror
			categories [ (int)k.lmirror ] = new category (
				new int[] { 41, 186, 265, 303, 387 }, false, new int[] { 100, 50, 50, 50, 40 });
			// 13 - rmirror
			categories [ (int)k.rmirror ] = new category (
				new int[] { 42, 187, 266, 304, 386 }, false, new int[] { 100, 50, 50, 50, 40 });
			// 14 - fmirror
			categories [ (int)k.fmirror ] = new category (
				new int[] { 40 }, false);
			// 15 - mirror
			categories [ (int)k.mirror ] = new category (
				new int[] { 12, 13, 14 }, true);
			// 16 - lnapellenzo
			categories [ (int)k.lnapellenzo ] = new category (
				new int[] { 49 }, false);
			// 17 - rnapellenzo
			categories [ (int)k.rnapellenzo ] = new category (
				new int[] { 50 }, false);
			// 18 - napellenzo
			categories [ (int)k.napellenzo ] = new category (
				new int[] { 16, 17 }, true);
			// 19 - rim
			categories [ (int)k.rim ] = new category (
				new int[] { 43, 108, 142, 366 }, false, new int[] { 100, 50, 25, 25 });
			// 20 - tire
			categories [ (int)k.tire ] = new category (
				new int[] { 44, 109, 143, 268 }, false, new int[] { 100, 50, 25, 25 });
			// 22 - rimtire
			categories [ (int)k.rimtire ] = new category (
				new int[] { 47, 274 }, false);
			// 23 - wheel
			categories [ (int)k.wheel ] = new category (
				new int[] { 46, 112, 144, 273, 367, 389 }, false, new int[] { 52, 50, 20, 25, 20, 52 });
			// 24 - wheelstuff
			categories [ (int)k.wheelstuff ] = new category (
				new int[] { 23, 22, 20, 19 }, true);
			// 25 - attachable
			categories [ (int)k.attachable ] = new category (
				new int[] { 54, 55, 56, 57, 59, 93, 102 }, false);
			// 26 - coolant
			categories [ (int)k.coolant ] = new category (
				new int[] { 12, 26, 133, 156, 242, 256, 346 }, false, true);
			// 27 - magazin
			categories [ (int)k.magazin ] = new category (
				new int[] { 79 }, false);
			// 28 - kesztyutarto
			categories [ (int)k.kesztyutarto ] = new category (
				new int[] { 14, 28, 135, 167, 185, 238, 264, 300}, false, true);
			// 29 - radio
			categories [ (int)k.radio ] = new category (
				new int[] { 39, 267 }, false);
			// 31 - kmh
			categories [ (int)k.kmh ] = new category (
				new int[] { 44, 43, 56, 64 }, true, true);
			// 30 - headlight
			categories [ (int)k.headlight ] = new category (
				new int[] { 48, 253, 104, 137, 147, 165, 166, 348}, false, new int[] {80, 80, 50, 50, 50, 25, 25, 25});
			// 32 - misc1
			categories [ (int)k.misc1 ] = new category (
				new int[] { 74, 172, 217, 218, 220, 245, 305, 306}, false, new int[] {10, 20, 70, 30, 10, 10, 10, 10});
			// 33 - misc2
			categories [ (int)k.misc2 ] = new category (
				new int[] { 15, 18, 30, 31}, true);
			// 34 - misc3
			categories [ (int)k.misc3 ] = new category (
				new int[] { 28, 27, 29, 61, 66, 71, 79}, true);
			// 35 - misc4
			categories [ (int)k.misc4 ] = new category (
				new int[] { 32, 33, 34, 49, 50, 51, 58, 68, 70, 78, 89}, true, 
				new int[] {20, 20, 20, 5, 35, 25, 30, 15, 50, 20, 3});
			// 36 - turd
			categories [ (int)k.turd ] = new category (
				new int[] { 84 }, false);
			// 37 - engine
			categories [ (int)k.engine ] = new category (
				new int[] { 11, 25, 37, 132, 155, 240, 241, 255, 295, 345 }, false, true);
			// 38 - utanfuto
			categories [ (int)k.utanfuto ] = new category (
				new int[] { 52, 53 }, false);
			// 39 - bus
			categories [ (int)k.bus ] = new category (
				new int[] { 105, 106, 173, 174, 178, 179, 193, 194, 396, 397 }, false, new int[] { 15, 30, 40, 50, 20, 50, 30, 40, 30, 40 } );
			// 40 - busengine
			categories [ (int)k.busengine ] = new category (
				new int[] { 111, 175 }, false);
			// 41 - buscoolant
			categories [ (int)k.buscoolant ] = new category (
				new int[] { 110, 176 }, false);
			// 42 - bushoodtrunk
			categories [ (int)k.bushoodtrunk ] = new category (
				new int[] { 107, 183, 184, 195, 191, 380, 382, 377, 376, 375, 381, 393, 394, 395 }, false);
			// 43 - buskmh
			categories [ (int)k.buskmh ] = new category (
				new int[] { 113, 114, 115 }, false);
			// 44 - carkmh
			categories [ (int)k.carkmh ] = new category (
				new int[] { 13, 27, 38, 134, 138, 139, 168, 169, 250, 251, 270, 307, 308, 349, 350, 355, 398}, false, true);
			// 45 - krearseat
			categories [ (int)k.krearseat ] = new category (
				new int[] { 101, 97, 361, 373 }, false);
			// 46 - bed
			categories [ (int)k.bed ] = new category (
				new int[] { 89, 383 }, false, new int[] {85, 15});
			// 47 - beds
			categories [ (int)k.beds ] = new category (
				new int[] { 46, 45 }, true, new int[] {75, 25});
			// 48 - compasses
			categories [ (int)k.compasses ] = new category (
				new int[] { 116 }, false);
			// 49 - instruments
			categories [ (int)k.instruments ] = new category (
				new int[] { 48, 65 }, true);
			// 50 - paints
			categories [ (int)k.paints ] = new category (
				new int[] { 117 }, false);
			// 51 - washtools
			categories [ (int)k.washtools ] = new category (
				new int[] { 118, 119, 121 }, false);
			// 52 - miscwashtools
			categories [ (int)k.miscwashtools ] = new category (
				new int[] { 120 }, false);
			// 53 - ldoorr
			categories [ (int)k.ldoorr ] = new category (
				new int[] { 5, 19, 126, 159, 342, 359 }, false, true);
			// 54 - rdoorr
			categories [ (int)k.rdoorr ] = new category (
				new int[] { 6, 20, 127, 157, 341, 358}, false, true);
			// 55 - frontframes
			categories [ (int)k.frontframes ] = new category (
				new int[] { 136, 239, 347}, false);
			// 56 - bikekmh
			categories [ (int)k.bikekmh ] = new category (
				new int[] { 151, 364}, false);
			// 57 - biketrunk
			categories [ (int)k.biketrunk ] = new category (
				new int[] { 148, 149, 365, 369}, false, new int[] { 8, 5, 5, 8});
			// 58 - bikemisc
			categories [ (int)k.bikemisc ] = new category (
				new int[] { 145, 146, 148, 362, 363}, false);
			// 59 - bike
			categories [ (int)k.bike ] = new category (
				new int[] { 60, 87}, true);
			// 60 - bike01
			categories [ (int)k.bike01 ] = new category (
				new int[] {140, 141}, false, new int[] {10, 5});
			// 61 - plates
			categories [ (int)k.plates ] = new category (
				new int[] {177}, false);	
			// 62 - smalldoors
			categories [ (int)k.smalldoors ] = new category (
				new int[] { 192, 189}, false);
			// 63 - bigdoors
			categories [ (int)k.bigdoors ] = new category (
				new int[] { 190, 377, 376, 375}, false);
			// 64 - bus02kmh
			categories [ (int)k.bus02kmh ] = new category (
				new int[] { 196, 197, 198, 199}, false);	
			// 65 - clocks
			categories [ (int)k.clocks ] = new category (
				new int[] { 200 }, false);
			// 66 - toys
			categories [ (int)k.toys ] = new category (
				new int[] { 180, 353 }, false);
			// 67 - melee
			categories [ (int)k.melee ] = new category (
				new int[] { 63, 212, 216}, false);
			// 68 - ammo
			categories [ (int)k.ammo ] = new category (
				new int[] { 76, 213, 215, 279}, false, new int[] {200, 100, 75, 75});
			// 69 - bodypart
			categories [ (int)k.bodypart ] = new category (
				new int[] { 170, 219}, false);
			// 70 - food
			categories [ (int)k.food ] = new category (
				new int[] { 224, 225, 226, 227, 228, 229}, false, new int[] {20, 60, 60, 40, 30, 100});
			// 71 - balls
			categories [ (int)k.balls ] = new category (
				new int[] { 271 }, false);
			// 72 - shotgun
			categories [ (int)k.shotgun ] = new category (
				new int[] { 278, 292, 293}, false, new int[] {100, 100, 100});
			// 73 - bigfirearm
			categories [ (int)k.bigfirearm ] = new category (
				new int[] { 72, 74}, true, new int[] {100, 100});
			// 74 - machineguns
			categories [ (int)k.machineguns ] = new category (
				new int[] { 214}, false);
			// 75 - smallfirearms
			categories [ (int)k.smallfirearms ] = new category (
				new int[] { 64 }, false);
			// 76 - firearms
			categories [ (int)k.firearms ] = new category (
				new int[] { 73, 74, 75}, true, new int[] {100, 100, 100});
			// 77 - humanmonster
			categories [ (int)k.humanmonster ] = new category (
				new int[] { 317}, false);
			// 78 - flashlights
			categories [ (int)k.flashlights ] = new category (
				new int[] { 66, 320}, false);
			// 79 - books
			categories [ (int)k.books ] = new category (
				new int[] { 333 }, false);
			// 80 - weapon
			categories [ (int)k.weapon ] = new category (
				new int[] { 76, 67}, true, new int[] { 100, 100});
			// 81 - biginstruments
			categories [ (int)k.biginstruments ] = new category (
				new int[] { 354}, false);
			// 82 - lengthy
			categories [ (int)k.lengthy ] = new category (
				new int[] { 80, 81}, true, new int[] { 100, 33});
			// 83 - cans
			categories [ (int)k.cans ] = new category (
				new int[] { 72, 60}, false);
			// 84 - wearables
			categories [ (int)k.wearables ] = new category (
				new int[] { 217, 218, 245, 221}, false);
			// 85 - inbox
			categories [ (int)k.inbox ] = new category (
				new int[] { 202, 75, 211, 152, 73, 306, 65, 83, 84, 82, 69, 201, 74, 82, 79}, false);
			// 86 - bikeTanks
			categories [ (int)k.bikeTanks ] = new category (
				new int[] { 362, 363, 370, 392, 399}, false);
			// 87 - bike03
			categories [ (int)k.bike03 ] = new category (
				new int[] { 335, 336, 368}, false, new int[] { 20, 5, 5});
			// 88 - rodthings
			categories [ (int)k.rodthings ] = new category(
				new int[] { 171, 401 }, false, new int[] { 80, 20 });
			// 89 - trophies
			categories [ (int)k.trophies ] = new category(
				new int[] { 91, 400 }, false, new int[] { 50, 50 });
		}

		/// <summary>
		/// Fills pois so that pois[(int)b.x] is building x; the 18 slots match the 18 b members one
		/// to one. No null pass runs here, so an unwired field leaves its slot null, and Building
		/// then answers that id with berror.
		/// </summary>
		public void BuildingInit () {
			pois = new GameObject[System.Enum.GetNames (typeof(b)).Length];
			pois[0] = berror;
			pois[1] = bkezdohaz;
			pois[2] = bkut;
			pois[3] = bbudi;
			pois[4] = bbenzinkut01;
			pois[5] = bbuszmegallo;
			pois[6] = blegjobbbenzinkut;
			pois[7] = bmuhely;
			pois[8] = bnagybenzinkut;
			pois[9] = boldhouse;
			pois[10] = boldpetrolstation;
			pois[11] = bturrethaz;
			pois[12] = bvizmu;
			pois[13] = btelefonfulke;
			pois[14] = bpost;
			pois[15] = bcabin;
			pois[16] = byellowfoodkut;
			pois[17] = bcastle;
		}

		/// <summary>
		/// Fills roads in r order. As with buildings no null pass runs, so an unwired road field
		/// makes Road return rerror for that id.
		/// </summary>
		public void RoadInit () {
			roads = new GameObject[System.Enum.GetNames (typeof(r)).Length];
			roads[0] = rerror;
			roads[1] = rdesertroad;
			roads[2] = rdesertsnowroad;
			roads[3] = rgrassroad;
			roads[4] = rgrasssnowroad;
		}

		/// <summary>
		/// Maps each CarType to the id of the i member with the same name, e.g. car10 to 337 and
		/// car09T to 396. Types not assigned here keep 0; with these assignments that holds for
		/// bike03 and none.
		/// </summary>
		public void CarTypeInit () {
			carTypeToCarID = new int[System.Enum.GetNames (typeof(CarType)).Length];
			// random shares id 1 with car01.
			carTypeToCarID[(int)CarType.random] = 1;
            carTypeToCarID[(int)CarType.car01] = 1;
            carTypeToCarID[(int)CarType.car02] = 15;
			carTypeToCarID[(int)CarType.car02k] = 98;
            carTypeToCarID[(int)CarType.car03] = 29;
			carTypeToCarID[(int)CarType.car03k] = 94;
			carTypeToCarID[(int)CarType.bus01] = 105;
            carTypeToCarID[(int)CarType.car04] = 122;
			carTypeToCarID[(int)CarType.bike01] = 140;
            carTypeToCarID[(int)CarType.car05] = 153;
            carTypeToCarID[(int)CarType.bus02] = 173;
            carTypeToCarID[(int)CarType.bus03] = 178;
            carTypeToCarID[(int)CarType.car06] = 222;
            carTypeToCarID[(int)CarType.car06p] = 243;
            carTypeToCarID[(int)CarType.car07] = 257;
            carTypeToCarID[(int)CarType.car08] = 275;
            carTypeToCarID[(int)CarType.car08c] = 309;
			carTypeToCarID[(int)CarType.car10] = 337;
			carTypeToCarID[(int)CarType.car10k] = 356;
			carTypeToCarID[(int)CarType.car09] = 371;
            carTypeToCarID[(int)CarType.car09P] = 390;
            carTypeToCarID[(int)CarType.car09T] = 396;
            carTypeToCarID[(int)CarType.car11] = 402;
		}

		/// <summary>
		/// Enum overload: casts and defers to Item(int), so Item(i.car05) is Item(153).
		/// </summary>
		public GameObject Item (i _item) {
			return (Item ((int)_item));
		}
		/// <summary>
		/// Returns items[id] only when id lies in 0..items.Length-1 and the slot is non-null;
		/// otherwise it returns gerror. With 417 slots, Item(416) is gcar11Coolant, while Item(417)
		/// and Item(-1) are gerror. Before Awake, items is whatever array the Inspector serialized,
		/// and the same checks guard it.
		/// </summary>
		public GameObject Item (int id) {
			if (id >= 0 && id < items.Length && items[id] != null) {
				return items [id];
			}
			else {
				return gerror;
			}
		}

		/// <summary>
		/// Turns a biome number and a snow flag into an r value. Worked cases: desert (0) gives
		/// r.desertSnow = 2 with snow and r.desert = 1 without; grass (2) gives 4 or 3. The int is
		/// compared with biome values, so callers must pass (int)biome, not an r value.
		/// </summary>
		public int RoadID (int _biomeNoSnow, bool _snow) {
			if (_snow) {
				switch (_biomeNoSnow) {
				case ((int)biome.desert):
					return ((int)r.desertSnow);
				case ((int)biome.grass):
					return ((int)r.grassSnow);
				}
			}
			else {
				switch (_biomeNoSnow) {
				case ((int)biome.desert):
					return ((int)r.desert);
				case ((int)biome.grass):
					return ((int)r.grass);
				}
			}
			// Reached for snow (1) and for any number outside the biome enum. 0 is r.error, which
			// Road maps to roads[0], the rerror prefab.
			return ((int)r.error);
		}
		/// <summary>
		/// Enum overload of the int lookup below.
		/// </summary>
		public GameObject Road (r _road) {
			return Road ((int)_road);
		}
		/// <summary>
		/// Returns roads[id] if id is in range and the slot is not null, else rerror; e.g.
		/// Road(RoadID(2, true)) is roads[4], the rgrasssnowroad prefab.
		/// </summary>
		public GameObject Road (int id) {
			if (id >= 0 && id < roads.Length && roads[id] != null) {
				return (roads [id]);
			}
			else {
				return rerror;
			}
		}
		/// <summary>
		/// Enum overload; b.mansion resolves to slot 17, which holds the bcastle prefab.
		/// </summary>
		public GameObject Building (b _building) {
			return Building ((int)_building);
		}
		/// <summary>
		/// Returns pois[id] when 0 ≤ id &lt; 18 and the slot is set, otherwise berror.
		/// </summary>
		public GameObject Building (int id) {
			if (id >= 0 && id < pois.Length && pois[id] != null) {
				return pois [id];
			}
			else {
				return berror;
			}
		}
}
