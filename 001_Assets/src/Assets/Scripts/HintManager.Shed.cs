/*
 * Chooses which three-part hint to show while the player is at the shed stage. It reads progress
 * flags on GameProgress.current and the current language from _settings, then passes three
 * localized strings to SetHints. InShed walks one long else-if chain of flag tests, and the first
 * condition that holds picks the stage. A nested language chain inside that stage picks one of six
 * translations. InShed only reads the flags and makes no assignments, so the hint shown depends
 * entirely on flag state set elsewhere when it runs; within each trio the strings move from a
 * vague nudge to a direct instruction.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.App;
using Pewter.Core;
using Pewter.Core.Messaging;
using Pewter;

public partial class HintManager : MonoBehaviour, IMessageSubscriber
{
        /// <summary>
        /// Runs the stage selection once per call and returns nothing; its only effect is at most
        /// one SetHints call. Because the chain is ordered, a branch is reached only when every
        /// earlier condition is false. That lets each later test name just the flags that tell it
        /// apart from its neighbours, not the full state it describes. When no condition matches,
        /// or the language is none of the six tested, no SetHints call is made.
        /// </summary>
        private void InShed()
    {
        // Starting stage: all four water-related flags (hasEmptyJug, pumpHasWaterJug, hasWater,
        // arthurMachineHasWater) are false. If any one of them is set, evaluation moves on. For
        // example, hasEmptyJug = true with everything else false fails here and matches the next
        // branch instead.
        if (!GameProgress.current.hasEmptyJug && !GameProgress.current.pumpHasWaterJug && !GameProgress.current.hasWater && !GameProgress.current.arthurMachineHasWater)
        {
            // The same language dispatch is repeated in every stage: _settings.CurrentLanguage is
            // compared with English, French, German, Spanish, Russian and Portuguese in that
            // order. Any other Language value leaves the inner chain with no SetHints call,
            // because there is no shared fallback. A new language therefore needs its own branch
            // in every stage below.
            if (_settings.CurrentLanguage == Language.English)
            {
                // SetHints always receives exactly three strings. Here the third names the object
                // and where it is, which the first two only imply.
                SetHints("I needed to get water for Lily's breakfast.", "If I was getting water, I'd need a jug.", "I should pick up the jug on the table in the house.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois trouver de l'eau pour le petit-déjeuner de Lily.", "\u00A0Si je trouvais de l'eau, j'aurais besoin d'une cruche pour la transporter.", "Je devrais prendre la cruche posée sur la table.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich brauchte Wasser, um für Lily das Frühstück zu machen.", "Wenn ich Wasser holen wollte, brauchte ich einen Krug.", "Ich sollte mir den Krug vom Tisch im Haus holen.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía que conseguir agua para el desayuno de Lily.", "Si iba a por agua, necesitaría una jarra.", "Debería coger la jarra que hay en la casa sobre la mesa.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мне нужна вода, чтобы приготовить завтрак для Лили", "Чтобы принести воду, мне нужен кувшин", "Я должен взять кувшин на столе в доме");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que pegar água para fazer o café da manhã da Lily.", "Eu precisava de um jarro para pegar água.", "Vou pegar o jarro que está na mesa dentro de casa.");
            }
        }

        else if (GameProgress.current.hasEmptyJug && !GameProgress.current.pumpHasWaterJug)
        {
            // Reached when hasEmptyJug is true and pumpHasWaterJug is false. The first branch has
            // already failed, so at least one water flag is set. The test does not look at
            // hasWater, so hasEmptyJug = true with pumpHasWaterJug = false matches here whatever
            // hasWater holds.
            if (_settings.CurrentLanguage == Language.English)
            {
                // Each stage keeps the same three positions across languages: position one is the
                // situation, two a clue and three the explicit action, so translations must stay
                // in that order.
                SetHints("I needed to fill the jug with water.", "We always got our water from the pump in the back garden.", "Place the jug under the pump.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois remplir la cruche d'eau.\u00A0", "Nous prenons toujours notre eau à la pompe dans le jardin.", "\u00A0Posez la cruche sous la pompe.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich musste den Krug mit Wasser füllen.", "Wir holten unser Wasser immer von der Pumpe im hinteren Garten.", "Platziere den Krug unter der Pumpe.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía que llenar la jarra con agua.", "Siempre cogíamos el agua de la bomba del jardín trasero.", "Coloca la jara bajo la bomba.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мне нужно набрать в кувшин воды", "Мы всегда набирали воду из насоса в саду за домом", "Поставьте кувшин под насос");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que encher o jarro com água.", "Sempre pegávamos nossa água na bomba do quintal dos fundos.", "Coloque o jarro embaixo da bomba.");
            }
        }

        else if (GameProgress.current.pumpHasWaterJug && !GameProgress.current.pumpBroken && !GameProgress.current.pumpFixed)
        {
            // Reached when pumpHasWaterJug is true and both pumpBroken and pumpFixed are false.
            // Once either pump flag becomes true this branch no longer matches, and control passes
            // to the broken-pump branch or a later one.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The jug was ready.", "Now to use the Pump.", "Use the pump.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("La cruche est prête.", "Je dois maintenant utiliser la pompe.", "Utilisez la pompe.\u00A0");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Der Krug war bereit.", "Jetzt muss ich die Pumpe betätigen.", "Betätige die Pumpe.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La bomba estaba lista.", "¿Y si uso la bomba ahora?", "Usa la bomba.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Кувшин на месте", "Теперь дело за насосом", "Воспользуйтесь насосом");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O jarro estava posicionado.", "Agora é só usar a bomba.", "Use a bomba.");
            }
        }

        else if (GameProgress.current.pumpBroken && !GameProgress.current.shedDoorUnLocked)
        {
            // Reached when pumpBroken is true and shedDoorUnLocked is false. The branch above
            // demands !pumpBroken, so pumpHasWaterJug = true together with pumpBroken = true fails
            // there and lands here.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The third string links two objects, the pump handle and the shed door.
                // shedDoorUnLocked, tested by the next branch, is the flag that moves the hint on.
                SetHints("I needed something to fix the pump.", "Maybe something in the shed could help?", "Use the pump handle to unlock the shed door.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois trouver de quoi réparer la pompe.", "Peut-être que le cabanon contient quelque chose d'utile\u00A0?", "\u00A0Utilisez la poignée de la pompe pour ouvrir la porte du cabanon.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich brauchte etwas, um die Pumpe zu reparieren.", "Vielleicht finde ich im Schuppen etwas Nützliches?", "Benutze den Pumpenschwengel, um die Tür zum Schuppen zu öffnen.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Necesitaba algo para arreglar la bomba.", "¿Puede que hubiera algo útil en el cobertizo?", "Usa la palanca de la bomba para abrir la puerta del cobertizo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мне нужно что - нибудь, чтобы починить насос", "Может, в сарае что-нибудь найдется?", "Используйте ручку насоса, чтобы открыть дверь сарая");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu precisava de algo para consertar a bomba.", "Talvez tenha algo no galpão que seja útil.", "Use a haste da bomba para destrancar a porta do galpão.");
            }
        }

        else if (GameProgress.current.shedDoorUnLocked && !GameProgress.current.hasPoker && !GameProgress.current.usedPoker)
        {
            // Reached when shedDoorUnLocked is true and neither hasPoker nor usedPoker is set.
            // Because usedPoker is tested as well, the state hasPoker = false, usedPoker = true
            // does not match this pick-up hint.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("There must be something useful in the shed.", "It's dark. But there was something on the floor.", "Pick the pitchfork up off the floor.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("\u00A0Il doit y avoir quelque chose d'utile dans le cabanon.", "\u00A0Il fait sombre, mais il y a quelque chose par terre.", "Prenez la fourche sur le sol.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Im Schuppen muss es etwas Nützliches geben.", "Es ist dunkel. Aber da war etwas auf dem Boden.", "Heb die Heugabel vom Boden auf.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Debería haber algo útil en el cobertizo.", "Está oscuro.Pero había algo en el suelo.", "Recoge la horca del suelo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("В сарае должно найтись что-то полезное", "Внутри темно.Но на полу что - то есть", "Поднимите с пола вилы");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Deve ter algo que eu possa usar no galpão.", "Está escuro.Mas tinha algo no chão.", "Pegue a forquilha no chão.");
            }
        }

        else if (GameProgress.current.hasPoker && !GameProgress.current.pumpFixed)
        {
            // Reached when hasPoker is true and pumpFixed is false, but only after the jug and
            // broken-pump branches fail. For instance, pumpBroken = true with shedDoorUnLocked =
            // false still matches the earlier branch even when hasPoker is true.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The third string describes a two-step action, combining items and then hitting
                // the pump. No flag for the intermediate step is tested here, so both steps share
                // this one stage.
                SetHints("I needed to hit that pump hard with something.", "The pithfork wasn't enough. But maybe I could upgrade it.", "Use the pitchfork on the stump, and then hit the pump.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois taper fort sur la pompe avec un objet.", "\u00A0La fourche ne suffit pas, mais je pourrais peut-être l'améliorer.", "Utilisez la fourche avec la souche, puis tapez sur la pompe.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich musste mit etwas Hartem auf die Pumpe schlagen.", "Die Heugabel reichte nicht. Vielleicht kann ich sie mit etwas anderem kombinieren.", "Stich die Heugabel in den Baumstumpf, dann schlage auf die Pumpe.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía que darle un buen golpe a la bomba con algo.", "La horca no era suficiente.Pero quizá podría mejorarla.", "Usa la horca en el tocón, y después golpea la bomba.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мне нужно хорошенько ударить чем-нибудь по насосу", "Вил недостаточно.Но я, наверное, смогу их усовершенствовать", "Примените вилы к чурбану, а затем ударьте по насосу");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que bater na bomba com alguma coisa.", "A forquilha não foi o suficiente.Talvez eu pudesse melhorá - la.", "Use a forquilha no toco, depois bata na bomba.");
            }
        }

        else if (GameProgress.current.pumpFixed && !GameProgress.current.hasWater && !GameProgress.current.arthurMachineHasWater)
        {
            // Reached when pumpFixed is true and neither hasWater nor arthurMachineHasWater is
            // set. The branch above needs !pumpFixed, so pumpFixed = true passes it by. This
            // branch stops matching as soon as either water flag becomes true.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The jug was full of water.", "All that hard work was for nothing if I didn't pick up the jug.", "Pick up the jug!");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("\u00A0La cruche est remplie d'eau.", "J'aurai fait tout ça pour rien si je ne ramasse pas la cruche.", "Prenez la cruche.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Der Krug war mit Wasser gefüllt.", "All die Mühe wäre umsonst gewesen, wenn ich den Krug jetzt nicht aufhob.", "Heb den Krug auf!");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La jarra estaba llena de agua.", "Todo ese duro trabajo no tendría sentido si no cogía la jarra.", "¡Recoge la jarra!");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Кувшин полон воды", "Весь этот тяжкий труд окажется бессмысленным, если я не заберу кувшин", "Возьмите кувшин!");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O jarro estava cheio de água.", "Todo esse trabalho seria em vão se eu não pegasse o jarro.", "Pegue o jarro!");
            }
        }

        else if (GameProgress.current.hasWater && !GameProgress.current.hasArthurPiece && !GameProgress.current.arthurMachineHasCell ||
                 GameProgress.current.arthurMachineHasWater && !GameProgress.current.hasArthurPiece && !GameProgress.current.arthurMachineHasCell)
        {
            // Reached when either of two conjunctions holds. && binds tighter than ||, so the test
            // reads (hasWater && !hasArthurPiece && !arthurMachineHasCell) ||
            // (arthurMachineHasWater && !hasArthurPiece && !arthurMachineHasCell). Example:
            // hasWater = true, hasArthurPiece = false and arthurMachineHasCell = false satisfy the
            // first half. arthurMachineHasWater = true with the same two flags false satisfies the
            // second.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I should check for letters.", "The letterbox is in the front garden.", "Open the letterbox.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je devrais regarder si j'ai du courrier.", "\u00A0La boîte aux lettres se trouve devant la maison.", "Ouvrez la boîte aux lettres.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich sollte nach der Post sehen.", "Der Briefkasten ist im Vorgarten.", "Öffne den Briefkasten.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Debería comprobar las cartas.", "El buzón está en el jardín delantero.", "Abre el buzón.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Я должен проверить почту", "Почтовый ящик в палисаднике", "Откройте почтовый ящик");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que ver se chegou carta.", "A caixa de correio fica no quintal da frente.", "Abra a caixa de correio.");
            }
        }

        else if (GameProgress.current.hasWater && GameProgress.current.arthurMachineHasCell)
        {
            // Reached when hasWater and arthurMachineHasCell are both true; the branch above
            // excludes arthurMachineHasCell, so this is where that pairing goes. It sits before
            // the resistance and weight branches. While hasWater stays true, those later branches
            // are not reached even if their own conditions hold.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The machine was on and felt hot to touch.", "The notepad on the machine must be important.", "Place the water in the funnel.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("La machine est chaude.", "\u00A0Le carnet posé sur la machine doit être important.", "\u00A0Versez l'eau dans l'entonnoir.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Die Maschine lief und fühlte sich heiß an.", "Der Notizblock auf der Maschine muss wichtig sein.", "Gieß das Wasser in den Trichter.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La máquina estaba encendida y caliente al tacto.", "El cuaderno que hay sobre la máquina debe ser importante.", "Echa el agua en el embudo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Машину я запустил, но она очень горячая", "Эта записная книжка тут неспроста", "Залейте воду в воронку");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A máquina era quente ao toque.", "O bloco de notas na máquina parece importante.", "Coloque água no funil.");
            }
        }

        else if (GameProgress.current.hasArthurPiece && !GameProgress.current.arthurMachineHasWater)
        {
            // Reached when hasArthurPiece is true and arthurMachineHasWater is false. Trace:
            // hasWater = true, hasArthurPiece = true and arthurMachineHasCell = false fail the
            // two-part test above. Its first half needs !hasArthurPiece and its second needs
            // arthurMachineHasWater. The state then fails the hasWater-and-cell test on the cell
            // flag and stops here.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The machine in Arthur's Room had a strange funnel on top.", "That notebook on the machine was interesting...", "Place the water in the funnel.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Il y a un drôle d'entonnoir sur la machine dans la chambre d'Arthur.", "Le carnet posé sur la machine est intéressant.", "\u00A0Versez l'eau dans l'entonnoir.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Die Maschine in Arthurs Zimmer hatte oben einen seltsamen Trichter.", "Der Notizblock auf der Maschine war interessant ...", "Gieß das Wasser in den Trichter.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La máquina de la habitación de Arthur tenía un curioso embudo encima.", "Ese cuaderno en la máquina era interesante...", "Echa el agua en el embudo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("В верхней части машины в комнате Артура есть странная воронка", "Записная книжка на машине вызывает интерес…", "Залейте воду в воронку");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A máquina no quarto do Arthur tinha um funil estranho em cima.", "Aquele bloco de notas na máquina parecia interessante...", "Coloque água no funil.");
            }
        }

        else if (GameProgress.current.arthurMachineHasWater && !GameProgress.current.arthurMachineHasCell && GameProgress.current.hasArthurPiece)
        {
            // Reached when arthurMachineHasWater and hasArthurPiece are true and
            // arthurMachineHasCell is false. The same water-in-machine state without
            // hasArthurPiece is caught earlier by the two-part branch, which shows the letterbox
            // hint instead.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The machine had a strange slot in the middle.", "Maybe something important goes in the slot?", "Place the crystal in the slot.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Il y a une encoche étrange au centre de la machine.\u00A0", "Peut-être que quelque chose d'important va dans l'encoche\u00A0?", "Placez le cristal dans l'encoche.\u00A0");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Die Maschine hatte einen seltsamen Steckplatz in der Mitte.", "Vielleicht muss etwas Wichtiges in diesen Steckplatz?", "Platziere den Kristall im Steckplatz.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La máquina tenía una extraña ranura en el centro.", "¿Quizá haya algo importante que encaje en la ranura?", "Coloca el cristal en la ranura.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("В центральной части машины – непонятное гнездо", "Может, в это гнездо нужно поместить что-то важное?", "Поместите в гнездо кристалл");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A máquina tinha um encaixe estranho no meio.", "Talvez tenha algo importante que deva ser encaixado ali.", "Coloque o cristal no encaixe.");
            }
        }

        else if (GameProgress.current.arthurMachineHasCell && !GameProgress.current.arthurHeightCorrect)
        {
            // Reached when arthurMachineHasCell is true and arthurHeightCorrect is false, provided
            // the hasWater-and-cell branch above did not already match. The third string states
            // the dial value as a literal, and nothing in this method checks that value against
            // the machine.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The machine needed the correct resistance dialed in.", "Was there a way to tell the resistance?", "Dial the resistance to 4.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("La résistance doit être correctement paramétrée sur la machine.", "Comment connaître la résistance\u00A0?", "Mettez la résistance sur 4.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Man musste in die Maschine den korrekten Widerstand eingeben.", "Wie finde ich den Widerstand heraus?", "Stelle den Widerstand bei 4 ein.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La máquina tenía que marcar la resistencia correcta.", "¿Había alguna forma de saber la resistencia?", "Pon la resistencia en 4.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Для машины нужно установить правильное сопротивление", "И как же указать сопротивление ? ", "Установите сопротивление на отметке 4");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que indicar a resistência correta na máquina.", "Será que havia alguma forma de saber a resistência ? ", "Insira 4 no indicador de resistência.");
            }
        }

        else if (GameProgress.current.arthurMachineHasCell && GameProgress.current.arthurHeightCorrect && !GameProgress.current.arthurWeightCorrect)
        {
            // Reached when the cell is in, arthurHeightCorrect is true and arthurWeightCorrect is
            // false. The two dial stages are tested in sequence, so this weight hint appears only
            // after the height flag is set.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The machine needed the correct weight dialed in.", "Was there a way to tell the weight?", "Dial the weight to 3.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("\u00A0Le poids doit être correctement paramétré sur la machine.\u00A0", "Comment connaître le poids\u00A0?", "\u00A0Mettez le poids sur 3.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Man musste in die Maschine das korrekte Gewicht eingeben.", "Wie finde ich das korrekte Gewicht heraus?", "Stelle das Gewicht bei 3 ein.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La máquina tenía que marcar el peso correcto.", "¿Había alguna forma de saber el peso?", "Pon el peso en 3.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Для машины нужно установить правильный вес", "И как же установить вес?", "Установите вес на отметке 3");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que indicar o peso correto na máquina", "Será que havia alguma forma de saber o peso?", "Insira 3 no indicador de peso.");
            }
        }

        else if (GameProgress.current.arthurMachineHasCell && GameProgress.current.arthurHeightCorrect && GameProgress.current.arthurWeightCorrect
                && GameProgress.current.arthurRoomLightsOn && !GameProgress.current.shedPowered)
        {
            // Reached when the cell, height and weight flags and arthurRoomLightsOn are all true
            // and shedPowered is false. Because arthurRoomLightsOn is also required, a state with
            // it false skips this branch, and evaluation continues with the shed branches below.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The machine was on, but something was missing.", "The symbols on the wall were clearer with the blind down.", "Close the blind and enter the pattern on the wall onto the panel of the machine.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("\u00A0La machine est alimentée, mais il manque quelque chose.\u00A0", "Les symboles sur le mur seront mieux visibles si je ferme le store.", "\u00A0\u00A0Fermez le store et saisissez le code du mur sur la machine.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Die Maschine lief, aber etwas fehlte.", "Die Symbole an der Wand waren besser zu sehen, wenn der Rollladen unten war.", "Schließe den Rollladen und gib das Muster an der Wand beim Schaltfeld der Maschine ein.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La máquina estaba encendida, pero faltaba algo.", "Los símbolos de la pared eran más nítidos con la persiana bajada.", "Cierra la persiana e introduce el patrón de la pared en el panel de la máquina.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Машина работает, но чего-то не хватает", "С опущенными жалюзи знаки на стене были заметнее", "Закройте жалюзи и введите последовательность со стены с помощью кнопок на панели машины");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A máquina estava ligada, mas faltava algo.", "Os símbolos na parede eram mais visíveis com a persiana fechada.", "Feche a persiana e insira no painel da máquina o padrão que está na parede.");
            }
        }

        else if (GameProgress.current.shedPowered && !GameProgress.current.shedLightOn)
        {
            // Reached when shedPowered is true and shedLightOn is false. No machine flags are
            // retested here, because reaching this point already means every earlier test failed.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("That machine was powering something in the shed...", "It is dark in there.", "Turn the shed lights on.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("\u00A0La machine alimente quelque chose dans le cabanon...", "Il fait sombre ici.", "Allumez la lumière du cabanon.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Diese Maschine trieb etwas im Schuppen an ...", "Da drinnen ist es dunkel.", "Schalte das Licht im Schuppen an.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Esa máquina estaba proporcionando electricidad en el interior del cobertizo...", "Aquí dentro está oscuro.", "Enciende las luces del cobertizo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Эта машина питает энергией что-то в сарае…", "Там темно", "Включите в сарае свет");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Aquela máquina estava enviando energia para algo no galpão...", "Está escuro aqui.", "Acenda as luzes.");
            }
        }

        else if (GameProgress.current.shedLightOn && !GameProgress.current.hasStool && !GameProgress.current.stoolUsedOnShelves)
        {
            // Reached when shedLightOn is true and neither hasStool nor stoolUsedOnShelves is set.
            // As soon as hasStool becomes true the next branch takes over.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The shed was full of interesting things. But some were high up.", "Was there a way to get up higher in the shed?", "Pick up the stool in the house.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Le cabanon contient des choses intéressantes, mais certaines sont en hauteur.", "\u00A0Y a-t-il une façon d'atteindre les choses en hauteur dans le cabanon\u00A0?", "Prenez l'escabeau dans la maison.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Der Schuppen war voller interessanter Dinge, aber manche lagen zu weit oben.", "Wie kam man da heran?", "Hol dir die Trittleiter aus dem Haus.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("El cobertizo estaba lleno de cosas interesantes. Pero algunas estaban muy arriba.", "¿Había alguna forma de alcanzar las partes más altas del cobertizo?", "Coge la escalera de mano de la casa.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("В сарае полно интересных вещей. Но некоторые из них находятся слишком высоко", "Нельзя ли как-то забраться повыше?", "Возьмите в доме стремянку");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O galpão estava cheio de coisas interessantes. Mas algumas estavam no alto.", "Será que havia alguma forma de alcançar até o alto?", "Pegue o banquinho dentro da casa.");
            }
        }

        else if (GameProgress.current.hasStool && !GameProgress.current.stoolUsedOnShelves)
        {
            // Reached when hasStool is true and stoolUsedOnShelves is false. Example: shedLightOn
            // = true with hasStool = true fails the test above on !hasStool and matches here.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The shed was full of interesting things. Getting higher shouldn't be a problem.", "Was there a way to get up higher in the shed?", "Use the stool on the shelves.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Le cabanon contient des choses intéressantes.Cela ne devrait pas poser problème d'atteindre celles qui sont en hauteur.", "Y a-t-il une façon d'atteindre les choses en hauteur dans le cabanon ?", "Utilisez l'escabeau sur les étagères.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Der Schuppen war voller interessanter Dinge.", "An manches kam ich problemlos heran. Aber wie erreichte man die oberen Regalbretter?", "Benutze die Trittleiter bei den Regalbrettern.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("El cobertizo estaba lleno de cosas interesantes.Subir no debería ser un problema.", "¿Había alguna forma de alcanzar las partes más altas del cobertizo?", "Usa la escalera de mano en la estantería.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("В сарае полно интересных вещей. Взобраться повыше не должно быть проблемой", "И как же залезть повыше ? ", "Примените стремянку к полкам");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("O galpão estava cheio de coisas interessantes. Não seria difícil alcançar mais alto.", "Será que havia alguma forma de alcançar até o alto ? ", "Use o banquinho nas prateleiras.");
            }
        }

        else if (GameProgress.current.stoolUsedOnShelves && !GameProgress.current.hasPuzzleForLily && !GameProgress.current.givenPuzzleForLily)
        {
            // Reached when stoolUsedOnShelves is true and neither hasPuzzleForLily nor
            // givenPuzzleForLily is set. Because givenPuzzleForLily is checked too, this pick-up
            // hint does not match once that flag is set, even if hasPuzzleForLily is false again.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("That hurt. But did something fall down with me?", "That box on the floor looked interesting.", "Pick up that puzzle box on the shed floor.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Ça m'a fait mal, mais je crois que quelque chose est tombé avec moi.", "\u00A0La boîte à énigme sur le sol a l'air intéressante.", "Prenez\u00A0la boîte à énigme sur le sol du cabanon.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Das hat wehgetan. Ist vielleicht noch was runtergefallen?", "Die Kiste auf dem Boden sah interessant aus.", "Heb die Rätselbox vom Boden des Schuppens auf.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Eso ha dolido. ¿Pero había caído algo más al suelo conmigo?", "Esa cajita del suelo parecía interesante.", "Recoge el rompecabezas del suelo del cobertizo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("А это больно. Но вместе со мной, кажется, что-то упало?", "Коробочка на полу вызывает интерес", "Возьмите головоломку на полу в сарае");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Isso doeu. Teve alguma coisa que caiu comigo?", "Aquela caixa no chão parecia interessante.", "Pegue a caixa de enigmas no chão do galpão.");
            }
        }

        else if (GameProgress.current.hasPuzzleForLily && !GameProgress.current.LilyWaitingForPuzzle && !GameProgress.current.hasMask)
        {
            // Reached when hasPuzzleForLily is true and LilyWaitingForPuzzle and hasMask are both
            // false. This branch and the next test the same first two flags and differ only on
            // hasMask. Once those two flags match, exactly one of the pair applies.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I needed to wake Lily up to show her this box.", "I needed something to scare Dougal with...", "Pick up the mask in Arthur's room.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois réveiller Lily pour lui montrer la boîte.", "Je dois faire peur à Dougal avec quelque chose.", "\u00A0Prenez le masque dans la chambre d'Arthur.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich musste Lily wecken und ihr diese Box zeigen.", "Ich brauchte etwas, um Dougal zu erschrecken ...", "Hol dir die Maske aus Arthurs Zimmer.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía que despertar a Lily para enseñarle esta cajita.", "Necesitaba algo con lo que asustar a Dougal...", "Coge la máscara del dormitorio de Arthur.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Мне нужно разбудить Лили и показать ей коробочку", "Я должен чем-то напугать Дугала…", "Возьмите маску в комнате Артура");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que acordar a Lily para mostrar a ela esta caixa.", "Eu precisava de algo para assustar Dougal...", "Pegue a máscara no quarto do Arthur.");
            }
        }


        else if (GameProgress.current.hasPuzzleForLily && !GameProgress.current.LilyWaitingForPuzzle && GameProgress.current.hasMask)
        {
            // The hasMask = true half of the pair: the first and third strings change from
            // fetching the item to using it. In English the second string is the same as in the
            // branch above.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("I had to wake Lily up but I didn't want to take the blame for it.", "I needed something to scare Dougal with...", "Use the mask on Dougal");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Je dois réveiller Lily, mais je ne veux pas m'en faire accuser.\u00A0", "\u00A0Je dois faire peur à Dougal avec quelque chose.\u00A0", "Utilisez le masque pour effrayer Dougal.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Ich musste Lily aufwecken, aber ich wollte dafür nicht verantwortlich sein.", "Ich brauchte etwas, um Dougal zu erschrecken ...", "Verwende die Maske, um Dougal zu erschrecken!");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Tenía que despertar a Lily pero no quería asumir la culpa.", "Necesitaba algo con lo que asustar a Dougal...", "Usa la máscara en Dougal");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Я должен разбудить Лили, но так, чтобы остаться не при чем", "Я должен чем-то напугать Дугала", "Примените маску к Дугалу");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Eu tinha que acordar a Lily, mas não queria levar a culpa disso.", "Eu precisava de algo para poder assustar Dougal...", "Use a máscara no Dougal.");
            }
        }

        else if (GameProgress.current.hasPuzzleForLily && GameProgress.current.LilyWaitingForPuzzle && !GameProgress.current.givenPuzzleForLily)
        {
            // Reached when hasPuzzleForLily and LilyWaitingForPuzzle are both true and
            // givenPuzzleForLily is false. The two branches above require !LilyWaitingForPuzzle,
            // so setting that flag moves the hint here.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("Lily will be excited to see this puzzle box.", "Lily wouldn't mind being woken up now.", "Show the puzzle box to Lily.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Lily sera contente de voir la boîte à énigme.", "Cela n'embêtera pas Lily si je la réveille maintenant.", "Montrez la boîte à énigme à Lily.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Lily wird sich über die Rätselbox freuen.", "Lily hätte nichts dagegen, jetzt geweckt zu werden.", "Zeig Lily die Rätselbox.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("Lily se emocionará al ver este rompecabezas.", "A Lily no le importaría que la despertaran ahora.", "Enséñale el rompecabezas a Lily.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Лили будет в восторге от этой головоломки", "Теперь-то уж Лили не рассердится, что ее разбудили", "Покажите Лили головоломку");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("Lily gostará de ver essa caixa de enigmas.", "Lily não se importaria de ser acordada agora.", "Mostre a caixa de enigmas a Lily.");
            }
        }

        else if (GameProgress.current.givenPuzzleForLily && !GameProgress.current.hasValveKeyForMachine)
        {
            // Reached when givenPuzzleForLily is true and hasValveKeyForMachine is false, provided
            // every puzzle-box branch above failed. For example, stoolUsedOnShelves = true with
            // givenPuzzleForLily = true fails the pick-up branch on !givenPuzzleForLily.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The hint only describes entering symbols in a sequence; the sequence itself is
                // not held or checked anywhere in this method.
                SetHints("Lily's dance must have meant something.", "Keep a close eye on the shapes Lily makes.", "Enter the correct symbols in order based on Lily's dance moves.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("Les mouvements de danse de Lily doivent signifier quelque chose.\u00A0", "\u00A0Examinez bien les mouvements que fait Lily.", "\u00A0Saisissez les bons symboles selon les mouvements de la danse de Lily.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Lilys Tanz muss eine Bedeutung gehabt haben.", "Beobachte genau, welche Figuren Lily zeigt.", "Trag die korrekten Symbole in der Reihenfolge von Lilys Tanzbewegungen ein.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("El baile de Lily debía significar algo.", "Fíjate en las posturas que Lily hace.", "Introduce los símbolos correctos en orden según los movimientos del baile de Lily.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Танец Лили должен что-то значить", "Внимательно присмотритесь к движениям Лили", "Введите правильные символы в порядке, соответствующем движениям, которые Лили делает в танце");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A dança da Lily deve ter algum significado.", "Preste atenção nas formas que Lily faz.", "Insira os símbolos correto na ordem da dança que a Lily faz.");
            }
        }
        else if (GameProgress.current.hasValveKeyForMachine && !GameProgress.current.arrivedInLab)
        {
            // Last stage: hasValveKeyForMachine is true and arrivedInLab is false. With
            // arrivedInLab = true this test fails, and unless an earlier condition matched, InShed
            // ends without calling SetHints.
            if (_settings.CurrentLanguage == Language.English)
            {
                SetHints("The key must go somewhere...", "The key came from the box in the shed...", "Use the key on the keyhole in the shed machine.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                SetHints("\u00A0La clé doit bien aller quelque part...", "La clé venait d'une boîte dans le cabanon...", "\u00A0Insérez la clé dans la serrure de la machine du cabanon.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                SetHints("Der Schlüssel muss irgendwo passen ...", "Der Schlüssel war in der Box im Schuppen ...", "Schiebe den Schlüssel in das Schlüsselloch der Maschine im Schuppen.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                SetHints("La llave debe encajar en algún sitio...", "La llave estaba en la cajita del cobertizo...", "Usa la llave en la cerradura de la máquina del cobertizo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                SetHints("Ключ должен к чему-нибудь подходить…", "Это ключ из коробочки, найденной в сарае…", "Вставьте ключ в замочную скважину в машине");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                SetHints("A chave deve abrir alguma coisa...", "A chave veio da caixa no galpão...", "Use a chave na fechadura da máquina que está no galpão.");
            }
        }
    }
}
