/* Blank placeholder of outside code (effects.js): nothing in the module calls it. */
