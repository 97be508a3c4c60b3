/*
 * Picks the three hint strings for each dam-area location from the story flags on
 * GameProgress.current and the language in _settings.CurrentLanguage. Each location method runs an
 * if/else-if chain over those flags, so the first matching condition fixes the stage. Inside that
 * stage a second chain on the language passes one set of translated strings to SetHints. Across
 * the stages the three arguments go from the character's own thought, to a nudge, to a direct
 * instruction, so they are ordered from least to most revealing. The methods only read state and
 * return nothing. When no flag branch or no language branch matches, SetHints is not called at
 * all.
 */
using System.Linq;
using UnityEngine;
using Pewter.Core.Messaging;
using Assets.Scripts.App;

public partial class HintManager : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Chooses hints for outside the dam across seven stages of the way in. The stages are tested
    /// in order, and later conditions rely on earlier ones having failed. For example, with
    /// catMovedOffWall true and both hasDamKey and ventUnLocked false, the second test fails and
    /// the third is taken. Suppose the first test is false, catMovedOffWall and ventUnLocked are
    /// true, and hasPadlock, lockOnDoor and windowOpen are all false. That state matches no branch,
    /// so no hints are set.
    /// </summary>
    private void InDamExterior()
    {
        // Tested first, so while NinaLeftAtDam is set and ArrivedAtDamDoor is not, these hints win
        // whatever the cat, key, vent, padlock or window flags say. Once ArrivedAtDamDoor becomes
        // true, the chain falls through to the later stages.
        if(GameProgress.current.NinaLeftAtDam && !GameProgress.current.ArrivedAtDamDoor)
        {
            // Each language has its own comparison against _settings.CurrentLanguage. A language
            // other than these six makes no call, so this stage sets nothing for it. The English
            // third string names the ledge and the ladder outright.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had to find another way in to the Dam.", "Maybe there was a way to sneak in.", "Go to the ledge and climb the ladder.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois trouver un autre moyen d'entrer dans le barrage.",
                    "Je pourrais peut-être entrer discrètement.",
                    "Suivez la passerelle et montez à l'échelle.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste einen anderen Weg in den Damm finden.", "Vielleicht konnte ich mich hineinschleichen.", "Geh zum Fensterbrett und steig auf die Leiter.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que encontrar otra forma de entrar en la presa.",
                    "Quizá había alguna forma de colarse.",
                    "Ve hasta la cornisa y sube por la escalera.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Мне нужно найти другой способ попасть к плотине",
                    "Должна же быть какая - то возможность туда проскользнуть",
                    "Подойдите к выступу и взберитесь на лестницу");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu tinha que encontrar outra forma de entrar na represa.", "Talvez haja uma forma de me esgueirar para dentro.", "Vá para a borda e suba a escada.");
        }
        else if(!GameProgress.current.catMovedOffWall)
        {
            // Reached only when the first test failed and catMovedOffWall is false. Because of
            // that, every later branch in this chain can assume the cat has already moved off the
            // wall. The hints lead from the trapped bird to using the mask to scare the cat.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I was outside the dam but I needed to get in!", "If I didn't do something that cat might get that bird.", "Use the mask to scare the cat.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je suis sur le barrage, mais je dois y entrer.",
                    "Si je ne fais rien, le chat risque de dévorer l'oiseau.",
                    "Utilisez le masque pour faire peur au chat.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich war auf der Außenseite des Damms, aber ich musste hinein!",
                    "Wenn ich nichts unternahm, würde die Katze sich diesen Vogel schnappen.",
                    "Verwende die Maske, um die Katze zu erschrecken.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Estaba fuera de la presa pero tenían que entrar!",
                    "Si no hacía algo puede que el gato alcanzara al pájaro.",
                    "Usa la máscara para asustar al gato.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Я у плотины, но мне нужно попасть внутрь!",
                    "Если ничего не предпринять, кот может поймать птицу",
                    "Используйте маску, чтобы отпугнуть кота");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu estava fora da represa, mas precisava entrar!", "Se eu não fizesse nada, aquele gato pegaria aquele pássaro.", "Use a máscara para assustar o gato.");
        }
        else if(GameProgress.current.catMovedOffWall && !GameProgress.current.hasDamKey &&  !GameProgress.current.ventUnLocked)
        {
            // The catMovedOffWall test in the condition above is always true here, because the
            // previous branch handled the false case. This stage therefore depends only on the key
            // not being held and the vent not being unlocked. Its hints point to the key lying on
            // the ground.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("The cat had moved. But I still needed to find a way in.",
                    "Where there's a door, there's usually a key.",
                    "Pick up the key on the ground.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Le chat a bougé, mais je dois encore trouver une façon d'entrer.",
                    "Quand il y a une porte, il y a généralement une clé.",
                    "Prenez la clé par terre.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Die Katze war weg, aber ich musste immer noch einen Weg hinein finden.",
                    "Wo eine Tür ist, gibt es für gewöhnlich auch einen Schlüssel.",
                    "Heb den Schlüssel auf.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("El gato se había movido. Pero todavía tenía que encontrar una forma de entrar.",
                    "Si hay una puerta, también suele haber una llave.",
                    "Coge la llave del suelo.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Кот отпрыгнул в сторону. Но мне по-прежнему надо найти путь внутрь",
                    "Там, где дверь, обычно бывает и ключ",
                    "Поднимите ключ с земли");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("O gato se moveu. Mas eu ainda precisava descobrir como entrar.",
                    "Sempre que há uma porta trancada, há uma chave.",
                    " Pegue a chave no chão.");
        }
        else if(GameProgress.current.hasDamKey && !GameProgress.current.ventUnLocked)
        {
            if (_settings.CurrentLanguage == Language.English)
                SetHints("If the key doesn't work on the door, then what was it for?",
                    "Where there's a key, there's a lock.",
                    "Use the key to unlock the vent.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Si la clé n'ouvre pas la porte, à quoi sert-elle\u00A0?",
                    "Pour toutes les clés, il y a une serrure.",
                    "Utilisez la clé pour ouvrir la grille.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Wenn der Schlüssel nicht in die Tür passt, wozu ist er dann gut?",
                    "Wo es einen Schlüssel gibt, gibt es auch eine Tür.",
                    "Benutze den Schlüssel, um den Lüftungsschacht aufzuschließen.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Si la llave no funciona en la puerta, ¿entonces para qué era?",
                    "Si hay una llave, hay una cerradura.",
                    "Usa la llave para abrir el conducto.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Если ключ не открывает дверь, то зачем же он нужен?",
                    "Где ключ, там и замок",
                    "Используйте ключ, чтобы открыть решетку");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Se essa chave não é da porta, então para que ela serve?", "Onde há uma chave, há uma fechadura.", "Use a chave para destrancar a grade.");
        }
        else if(GameProgress.current.hasPadlock && !GameProgress.current.lockOnDoor)
        {
            // Reached only once ventUnLocked is true, since with the vent locked the third or
            // fourth branch always matches first. This test reads only hasPadlock and lockOnDoor.
            // The hints ask for the padlock to go on the door, which the wording ties to stopping
            // the cat getting in that way.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("The cat seemed just as keen on getting in as I did.",
                    "The door opened from the inside, unless I did something about it.",
                    "Place the padlock on the door.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Le chat a autant envie d'entrer que moi.",
                    "La porte s'ouvre de l'intérieur, sauf si je l'en empêche.",
                    "Mettez le cadenas sur la porte.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Die Katze schien ebenso dringend hinein zu wollen wie ich.",
                    "Die Tür öffnete sich nur von innen, es sei denn, ich tat etwas dagegen.",
                    "Bring das Vorhängeschloss an der Tür an.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("El gato parecía tan decidido a entrar como yo.",
                    "La puerta se abría desde dentro, a no ser que hiciera algo.",
                    "Coloca el candado en la puerta.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Похоже, коту тоже не терпится попасть внутрь",
                    "Дверь открылась изнутри прежде, чем я что-либо предпринял",
                    "Закройте дверь на висячий замок");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("O gato parecia tão decidido a entrar quanto eu.", "A porta abre por dentro, a não ser que eu faça algo quanto a isso.", "Coloque o cadeado na porta.");
        }
        else if(GameProgress.current.lockOnDoor && !GameProgress.current.windowOpen)
        {
            // With lockOnDoor true and windowOpen false, the hints point at opening the vent.
            // Worked through: lockOnDoor true and windowOpen true fails here and falls to the last
            // test. A state with hasPadlock true and lockOnDoor false is caught by the padlock
            // branch even if windowOpen is already true, because that branch is tested first.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I locked the door, now what?",
                    "I wonder where the cat would go now...",
                    "Open the vent.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai verrouillé la porte, et maintenant\u00A0?",
                    "Je me demande où irait le chat maintenant...\u00A0",
                    "Ouvrez la grille.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich hab die Tür abgeschlossen, was nun?",
                    "Ich frage mich, wo die Katze hin ist ...",
                    "Öffne den Lüftungsschacht.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Cerré la puerta con el candado, ¿ahora qué ?",
                    "Me pregunto dónde iría ahora el gato...",
                    "Abre el conducto.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Дверь я запер, и что же теперь?",
                    "Куда делся кот, хотел бы я знать…",
                    "Откройте отдушину.");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Tranquei a porta, e agora?", "Me pergunto aonde o gato irá agora...", "Abra a grade.");
        }
        else if(GameProgress.current.windowOpen)
        {
            // Last test in the chain and the only one reading windowOpen alone. It applies once
            // the window is open, unless an earlier test matched first, such as the NinaLeftAtDam,
            // cat or padlock one. The hints send the player through the window instead of the
            // door.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I wanted to get in and the door was no good.", "My window of opportunity had arrived!", "Climb in the window.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je veux entrer, mais je ne peux pas passer par la porte.", "\u00A0C'est le moment\u00A0!", "Entrez par la fenêtre.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich wollte rein und hatte mit der Tür keinen Erfolg.", "Das Zeitfenster schließt sich bald.", "Klettere durch das Fenster.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Quería entrar y la puerta no me servía.", "¡Mi oportunidad estaba abierta de par en par!", "Trepa por la ventana.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Я хотел попасть внутрь, а дверь для этого не годилась",
                    "Вот он, мой шанс!",
                    "Заберитесь внутрь через окно");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu queria entrar, mas pela porta não dá.", "Minha oportunidade havia chegado!", "Suba e entre pela janela.");
        }
    }
    /// <summary>
    /// Covers the canteen in three stages keyed on toldToGetMicrowavePiece and hasMagnetron.
    /// Together the three tests cover all four combinations of the two flags, so a supported
    /// language always gets hints. toldToGetMicrowavePiece false takes the first branch even if
    /// hasMagnetron is true. Told but without the part takes the second branch. Told and holding
    /// the part takes the third.
    /// </summary>
    private void InCanteen()
    {
         // Tested first, so hasMagnetron is ignored until toldToGetMicrowavePiece becomes true.
         // The hints rule out the lift and send the player out through the window to get down.
         if(!GameProgress.current.toldToGetMicrowavePiece)
        {
            // Same six-language ladder as every stage in this file. Each language supplies its own
            // wording but keeps the three-part order, so changing a hint means editing each
            // language's call in that stage.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I needed to get to Nina's Lab.",
                    "The lift was no good. Maybe there was another way to get down?",
                    "Climb out the window.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois atteindre le laboratoire de Nina.",
                    "Je ne peux pas utiliser l'ascenseur. Peut-être y a-t-il une autre façon de descendre.",
                    "Sortez par la fenêtre.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste zu Ninas Labor kommen.","Der Aufzug war keine Option. Vielleicht gab es einen anderen Weg nach unten?", "Klettere aus dem Fenster.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que llegar al laboratorio de Nina.",
                    "El ascensor no me servía. ¿Quizá hubiese otra forma de descender?",
                    "Trepa por la ventana.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Мне нужно попасть в лабораторию Нины",
                    "Лифт не годится. Есть, вероятно, другой способ спуститься?",
                    "Вылезьте из окна");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu tinha que ir para o laboratório da Nina.", "Pelo elevador não dava. Talvez houvesse outra forma de ir lá para baixo?", "Saia pela janela.");
        }
        else if(GameProgress.current.toldToGetMicrowavePiece &&  !GameProgress.current.hasMagnetron)
        {
            // The toldToGetMicrowavePiece test above repeats what the failed first test already
            // implies. This stage lasts until hasMagnetron is set, and its hints lead the player
            // to the microwave oven as the source of the part.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I needed the magnetron for Nina.",
                    "She said the microwave oven had one...",
                    "Take the magnetron from the microwave oven.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai besoin du magnétron pour Nina.",
                    "Elle a dit qu'il y en avait un dans le micro-ondes.",
                    "Prenez le magnétron dans le micro-ondes.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich brauchte den Magnetron für Nina.",
                    "Sie sagte, in der Mikrowelle befände sich einer ...",
                    "Hol dir den Magnetron aus der Mikrowelle.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Necesitaba el magnetrón para Nina.",
                    "Dijo que el horno microondas tenía uno...",
                    "Coge el magnetrón del horno microondas.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Мне нужен магнетрон для Нины",
                    "Она говорила, в микроволновке он есть…",
                    "Возьмите магнетрон из микроволновки");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu tinha que pegar o magnétron.", "Ela disse que o forno de micro - ondas tinha um...", "Pegue o magnétron do micro - ondas.");
        }
        else if(GameProgress.current.hasMagnetron)
        {
            // Taken whenever hasMagnetron is true and toldToGetMicrowavePiece is also true. The
            // hints say that taking the part short-circuited the lift, and they send the player
            // back out of the window.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had the magnetron! Now to get back to Nina.",
                    "Taking the magnetron had short circuited the lift.",
                    "Climb out the window...again.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai le magnétron\u00A0! Je dois retourner voir Nina.",
                    "J'ai court-circuité l'ascenseur en prenant le magnétron.",
                    "Sortez encore une fois par la fenêtre.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich hatte den Magnetron! Jetzt musste ich zurück zu Nina.",
                    "Den Magnetron mitzunehmen, hat einen Kurzschluss im Aufzug verursacht.",
                    "Klettere nochmal aus dem Fenster!");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Tenía el magnetrón! Era hora de volver con Nina.",
                    "Al quitar el magnetrón, el ascensor había sufrido un cortocircuito.",
                    "Trepa por la ventana...otra vez.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Магнетрон у меня! Теперь надо вернуться к Нине",
                    "Когда я взял магнетрон, в лифте произошло короткое замыкание",
                    "Вылезьте из окна...снова");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Peguei o magnétron! Agora tenho que entregar para Nina.", "Remover o magnétron causou um curto - circuito no elevador.", "Saia pela janela..de novo.");
        }
    }
    /// <summary>
    /// Chooses ledge hints from arriveOnLedgeFirstTime, hasFeather, angryBirdIsEaten and
    /// hasMagnetron, tested in that stage order. A state with all four flags false matches no
    /// branch and sets no hints. If hasFeather and hasMagnetron are both true but the bird is not
    /// eaten, the feather branch is taken, because it is tested before the hasMagnetron one.
    /// </summary>
    private void InWindowLedge()
    {
        // The first stage needs three things at once: the player has arrived on the ledge, holds
        // no feather yet, and the bird has not been eaten. Its hints suggest grabbing a feather
        // once the bird has attacked.
        if(GameProgress.current.arriveOnLedgeFirstTime && !GameProgress.current.hasFeather && !GameProgress.current.angryBirdIsEaten)
        {
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I need to get across this ledge.",
                    "That bird was angry. I needed some options.",
                    "Grab the feather after the bird attacks.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois longer le rebord.",
                    "Cet oiseau est énervé.Je dois trouver une solution.",
                    "Prenez la plume après que l'oiseau vous ait attaqué.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste über diese Fensterbank kommen.",
                    "Dieser Vogel war wütend.Ich brauchte einen Plan.",
                    "Greif dir eine Feder, wenn der Vogel angreift.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que atravesar esta cornisa.",
                    "Ese pájaro estaba mosqueado.Necesitaba algunas opciones.",
                    "Agarra la pluma tras el ataque del pájaro.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Мне нужно пройти по карнизу",
                    "Птица в ярости.Надо что - то придумать",
                    "Вырвите у птицы перо, когда она нападет");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Preciso atravessar essa borda.", "Aquele pássaro estava bravo. Eu precisava ver o que fazer.", "Pegue a pena após o ataque do pássaro.");
        }
        else if(GameProgress.current.hasFeather && !GameProgress.current.angryBirdIsEaten)
        {
            // Applies from the moment hasFeather is set until angryBirdIsEaten becomes true,
            // whether or not arriveOnLedgeFirstTime is set. The hints point to using the feather
            // on the cat, the bird's enemy.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had a feather. Now what?",
                    "Maybe the birds old enemy could help me?",
                    "Use the feather on the cat.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai une plume. Et maintenant\u00A0?",
                    "Le vieil ennemi de l'oiseau pourra peut-être m'aider\u00A0?",
                    "Chatouillez le chat avec la plume.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich hatte eine Feder. Was nun?",
                    "Vielleicht kann der Erzfeind des Vogels mir helfen?",
                    "Setze die Feder bei der Katze ein.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía una pluma. ¿Ahora qué?",
                    "Quizás el archienemigo del pájaro podría ayudarme.",
                    "Usa la pluma en el gato.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Перо у меня. Что дальше?",
                    "Не поможет ли мне старый враг птицы ? ",
                    "Примените перо к коту");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Peguei a pena. E agora?", "Talvez o inimigo mais antigo dos pássaros possa me ajudar.", "Use a pena no gato.");
        }
        else if(GameProgress.current.angryBirdIsEaten && !GameProgress.current.hasMagnetron)
        {
            // Reached when the bird is eaten and hasMagnetron is false. The last two branches
            // split on hasMagnetron, so between them they cover every state with angryBirdIsEaten
            // true. Here the hints only ask the player to walk across the ledge.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had to get across the ledge.",
                    "Only one way across this ledge.",
                    "Walk across the ledge.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois longer le rebord.",
                    "Il n'y a qu'une façon de longer le rebord.",
                    "Avancez vers l'autre côté du rebord.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste über den Fenstersims kommen.",
                    "Es gibt nur einen Weg über diesen Fenstersims.",
                    "Geh über den Fenstersims.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que cruzar la cornisa.",
                    "Solo hay un modo de cruzar esta cornisa.",
                    "Camina por la cornisa.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Надо пройти по карнизу",
                    "Путь по карнизу только один",
                    "Пройдите по карнизу");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu precisava atravessar a borda.", "É a única forma de atravessar esta borda.", "Atravesse a borda.");
        }
        else if(GameProgress.current.hasMagnetron)
        {
            // Taken whenever hasMagnetron is true and neither the first-arrival stage nor the
            // feather stage matched, for example with angryBirdIsEaten true. The hints send the
            // player back across the ledge toward the lab.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had to get to Nina's lab.",
                    "With the bird gone, it should be safe to cross.",
                    "Walk across the ledge.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois atteindre le laboratoire de Nina.",
                    "Quand l'oiseau sera parti, je pourrai traverser.",
                    "Longez le rebord.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste zu Ninas Labor kommen.",
                    "Der Vogel war weg, jetzt musste es sicher sein.",
                    "Geh über den Fenstersims.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que llegar al laboratorio de Nina.",
                    "Debería ser seguro cruzar ahora que el pájaro se ha ido.",
                    "Camina por la cornisa.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Мне нужно попасть в лабораторию Нины",
                    "Теперь, когда птица улетела, переход безопасен",
                    "Пройдите по карнизу");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu tinha que voltar para o laboratório da Nina.", "Sem o pássaro, deve ser seguro atravessar.", "Atravesse a borda.");
        }
    }
    /// <summary>
    /// Same two-flag structure as InCanteen, over toldToGetMicrowavePiece and hasMagnetron, so
    /// every combination leads to exactly one stage. The strings in its second and third stages
    /// match the first two stages of InNinasLab word for word. Any wording change to those stages
    /// must be made in both methods to keep them matched.
    /// </summary>
    private void InDamInterior()
    {
        // Before toldToGetMicrowavePiece is set, the hints point to entering the lab, even if
        // hasMagnetron is already true.
        if(!GameProgress.current.toldToGetMicrowavePiece)
        {
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had to find Nina.",
                    "She was probably working in her lab.",
                    "Enter Nina's lab.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois trouver Nina.",
                    "Elle travaille sans doute dans le laboratoire.",
                    "Entrez dans le laboratoire de Nina.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste Nina finden.",
                    "Sie arbeitete wahrscheinlich in ihrem Labor.",
                    "Betritt Ninas Labor.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que encontrar a Nina.",
                    "Seguramente estaba trabajando en su laboratorio.",
                    "Entra en el laboratorio de Nina.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Надо найти Нину",
                    "Возможно, она работает у себя в лаборатории",
                    "Войдите в лабораторию Нины");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu tinha que encontrar a Nina.", "Ela provavelmente está no laboratório.", "Entre no laboratório.");
        }
        else if(GameProgress.current.toldToGetMicrowavePiece && !GameProgress.current.hasMagnetron)
        {
            // Sends the player to the lift beside the lab while the part is still needed. The
            // hints describe going back up to the canteen as simple.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had to get this magnetron for Nina.",
                    "Getting back up to the canteen should be easy enough.",
                    "Enter the lift to the right of Nina's Lab.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois aller chercher le magnétron pour Nina.",
                    "Cela ne devrait pas être difficile de retourner dans la cantine.",
                    "Utilisez l'ascenseur sur la droite du laboratoire de Nina.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste diesen Magnetron für Nina besorgen.",
                    "Nach oben in die Kantine zu kommen, sollte nicht so schwierig sein.",
                    "Steig in den Aufzug rechts von Ninas Labor.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que conseguir ese magnetrón para Nina.",
                    "Subir de nuevo a la cantina debería ser bastante fácil.",
                    "Entra en el ascensor que hay a la derecha del laboratorio.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Надо раздобыть для Нины магнетрон",
                    "Вернуться в столовую должно быть нетрудно",
                    "Войдите в лифт справа от лаборатории Нины");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu tinha que pegar o magnétron para a Nina.", "Voltar para a cantina deve ser bem fácil.", "Entre no elevador à direita do laboratório da Nina.");
        }
        else if(GameProgress.current.hasMagnetron)
        {
            // With hasMagnetron true, the hints ask for the part to be handed over. This branch
            // does not read gaveMagnetron, so it stays in effect for as long as hasMagnetron is
            // true.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had the magnetron! Now to give it to Nina.",
                    "Nina was still in her lab.",
                    "Give the magnetron to Nina.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai le magnétron\u00A0! Je dois l'apporter à Nina.",
                    "Nina est toujours dans le laboratoire.",
                    "Donnez le magnétron à Nina.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich hatte den Magnetron! Jetzt musste ich ihn Nina geben.",
                    "Nina war immer noch in ihrem Labor.",
                    "Bring Nina den Magnetron.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Tenía el magnetrón! Es hora de devolvérselo a Nina.",
                    "Nina todavía estaba en su laboratorio.",
                    "Dale el magnetrón a Nina.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Магнетрон у меня! Теперь надо отдать его Нине",
                    "Нина все еще у себя в лаборатории",
                    "Отдайте магнетрон Нине");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Peguei o magnétron! Agora preciso entregar para Nina.", "Nina ainda estava no laboratório.", "Entregue o magnétron para Nina.");
        }
    }
    /// <summary>
    /// Chooses lab hints from toldToGetMicrowavePiece, hasMagnetron and gaveMagnetron. If
    /// toldToGetMicrowavePiece is false and neither hasMagnetron nor gaveMagnetron is set, no
    /// branch matches and no hints are set. The hasMagnetron branch comes before the gaveMagnetron
    /// one, so if both flags are true the hand-over hints are passed rather than the portal ones.
    /// </summary>
    private void InNinasLab()
    {
        // Requires three things: the player was told to fetch the part, is not holding it, and has
        // not given it. The gaveMagnetron test keeps this stage out of any state where the part
        // was already given, even with hasMagnetron false.
        if(GameProgress.current.toldToGetMicrowavePiece && !GameProgress.current.hasMagnetron && !GameProgress.current.gaveMagnetron)
        {
            // Same strings as the second stage of InDamInterior, in every language, so the lab and
            // the corridor outside it give the same advice at this point.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had to get this magnetron for Nina.",
                    "Getting back up to the canteen should be easy enough.",
                    "Enter the lift to the right of Nina's Lab.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois aller chercher le magnétron pour Nina.",
                    "Cela ne devrait pas être difficile de retourner dans la cantine.",
                    "Utilisez l'ascenseur sur la droite du laboratoire de Nina.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste diesen Magnetron für Nina besorgen.",
                    "Nach oben in die Kantine zu kommen, sollte nicht so schwierig sein.",
                    "Steig in den Aufzug rechts von Ninas Labor.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que conseguir ese magnetrón para Nina.",
                    "Subir de nuevo a la cantina debería ser bastante fácil.",
                    "Entra en el ascensor que hay a la derecha del laboratorio.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Надо раздобыть для Нины магнетрон",
                    "Вернуться в столовую должно быть нетрудно",
                    "Войдите в лифт справа от лаборатории Нины");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu tinha que pegar o magnétron para a Nina.", "Voltar para a cantina deve ser bem fácil.", "Entre no elevador à direita do laboratório da Nina.");
        }
        else if(GameProgress.current.hasMagnetron)
        {
            // Same strings as the third stage of InDamInterior. This branch is taken whenever
            // hasMagnetron is true, whatever gaveMagnetron says.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had the magnetron! Now to give it to Nina.",
                    "Nina was still in her lab.",
                    "Give the magnetron to Nina.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai le magnétron\u00A0! Je dois l'apporter à Nina.",
                    "Nina est toujours dans le laboratoire.",
                    "Donnez le magnétron à Nina.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich hatte den Magnetron! Jetzt musste ich ihn Nina geben.",
                    "Nina war immer noch in ihrem Labor.",
                    "Bring Nina den Magnetron.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Tenía el magnetrón! Es hora de devolvérselo a Nina.",
                    "Nina todavía estaba en su laboratorio.",
                    "Dale el magnetrón a Nina.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Магнетрон у меня! Теперь надо отдать его Нине",
                    "Нина все еще у себя в лаборатории",
                    "Отдайте магнетрон Нине");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Peguei o magnétron! Agora preciso entregar para Nina.", "Nina ainda estava no laboratório.", "Entregue o magnétron para Nina.");
        }
        else if(GameProgress.current.gaveMagnetron)
        {
            // Reached only with gaveMagnetron true and hasMagnetron false. The hints say the glove
            // opened a portal and tell the player to enter it. It is the last stage of the file's
            // final chain, so no later test can override it.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("The glove had opened a portal to Clonfira on the wall!",
                    "With the portal open, I could go find Lily.",
                    "Enter the portal.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Le gant a ouvert un portail vers Clonfira sur le mur\u00A0!",
                    "Le portail est ouvert. Je dois aller retrouver Lily.",
                    "Entrez dans le portail.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Der Handschuh hatte in der Mauer einen Durchgang nach Clonfira geöffnet!",
                    "Das Portal war offen und ich konnte nach Lily suchen.",
                    "Geh durch das Portal.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡El guante había abierto un portal a Clonfira en la pared!",
                    "Con el portal abierto, podía ir a buscar a Lily.",
                    "Entra en el portal.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Благодаря перчатке, в стене открылся портал в Клонфиру!",
                    "Теперь, когда портал открыт, я могу отправиться на поиски Лили",
                    "Войдите в портал");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("A luva havia aberto um portal para Clonfira na parede!",
                    "Com o portal aberto, eu podia procurar a Lily!",
                    "Entre no portal.");
        }
    }
}
